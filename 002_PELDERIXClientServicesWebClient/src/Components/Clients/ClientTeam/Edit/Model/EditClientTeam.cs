/*
 * Request shape shared by the GET response, the form binding and the POST body; Regenerate gives
 * the dialog a separate instance to post.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientTeam.Edit.Model
{
    public class EditClientTeam
    {
        public class Request
        {
            public string UserId { get; set; }
            public int ClientId { get; set; }
            /// <summary>
            /// Defaults to 1, so a new instance already holds a non-zero role that the validator
            /// accepts.
            /// </summary>
            public int ClientRoleTypeId { get; set; } = 1;
            public bool IsClientOwner { get; set; }
            public bool IsClientLead { get; set; }

            public Request Regenerate()
            {
                var model = new Request
                {
                    UserId = UserId,
                    ClientId = ClientId,
                    ClientRoleTypeId = ClientRoleTypeId,
                    IsClientLead = IsClientLead,
                    IsClientOwner = IsClientOwner
                };

                return model;
            }
        }
    }
}
