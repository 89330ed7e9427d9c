/*
 * Holds the form model for creating a user: the entered fields, secondary role names, and the
 * roles offered for selection. Regenerate copies the entered values into a new request.
 */
using PELDERIX.ClientServices.Web.Client.Components.Management.Roles.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Management.Users.Create.Model;

public class CreateUser
{
    public CreateUser()
    {
    }

    public class Request
    {
        public Request()
        {
            SecondaryRoleNames = new List<string>();
        }

        public string? Firstname { get; set; }

        public string? Surname { get; set; }

        public string? Email { get; set; }

        public string? RoleId { get; set; }

        public List<string> SecondaryRoleNames { get; set; }

        public IEnumerable<ViewRole.Response> Roles { get; set; } = null!;

        /// <summary>
        /// The copy shares the same SecondaryRoleNames list instance with this request, while Roles
        /// is replaced by a new empty list.
        /// </summary>
        public Request Regenerate()
        {
            return new Request
            {
                Firstname = Firstname,
                Surname = Surname,
                Email = Email,
                RoleId = RoleId,
                SecondaryRoleNames = SecondaryRoleNames,
                Roles = new List<ViewRole.Response>()
            };
        }
    }

}
