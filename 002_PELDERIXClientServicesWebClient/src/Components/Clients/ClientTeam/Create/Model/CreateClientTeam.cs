/*
 * Serves both as the dialog's form model and as the request body. Regenerate copies only the ids
 * and flags into a new instance, so the selected user and the user list are not posted.
 */
using PELDERIX.ClientServices.Web.Client.Components.Management.Users.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientTeam.Create.Model;

public class CreateClientTeam
{
    public class Request
    {
        public string? UserId { get; set; }
        public ViewUser.Response? User { get; set; }
        public IEnumerable<ViewUser.Response> Users { get; set; } = null!;
        public int ClientId { get; set; }
        /// <summary>
        /// Defaults to 1, so a role is preselected and passes the validator's nonzero rule.
        /// </summary>
        public int ClientRoleTypeId { get; set; } = 1;
        public bool IsClientOwner { get; set; }
        public bool IsClientLead { get; set; }

        public Request Regenerate()
        {
            return new Request
            {
                UserId = UserId,
                ClientId = ClientId,
                ClientRoleTypeId = ClientRoleTypeId,
                IsClientLead = IsClientLead,
                IsClientOwner = IsClientOwner
            };
        }
    }
}
