/*
 * Request model for creating a conflict. It holds the loaded user list and the selected user, and
 * Regenerate copies only UserId and ClientId into a new request for posting.
 */
using PELDERIX.ClientServices.Web.Client.Components.Management.Users.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.Conflict.Create.Model;

public class CreateConflict
{
    public class Request
    {
        public string UserId { get; set; }
        public int ClientId { get; set; }
        public IEnumerable<ViewUser.Response> Users { get; set; }
        public ViewUser.Response User { get; set; }

        public Request Regenerate()
        {
            return new Request()
            {
                UserId = UserId,
                ClientId = ClientId
            };
        }
    }
}
