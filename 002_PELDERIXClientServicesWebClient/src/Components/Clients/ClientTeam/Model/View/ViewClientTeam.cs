/*
 * One team member row as the client team API returns it: identity, name and e-mail, the client
 * role type id, and whether the member is the client's owner or lead.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientTeam.Model.View
{
    public class ViewClientTeam
    {
        public class Response
        {
            public int Id { get; set; }
            public string UserId { get; set; }
            public string Firstname { get; set; }
            public string Surname { get; set; }
            public string Email { get; set; }
            public int ClientRoleTypeId { get; set; }
            public bool IsClientOwner { get; set; }
            public bool IsClientLead { get; set; }
        }
    }
}
