/*
 * Holds the request model for editing a user: personal fields, one primary role Id, secondary role
 * names, and a role list used to populate selections.
 */
using PELDERIX.ClientServices.Web.Client.Components.Management.Roles.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Management.Users.Edit.Model;

public class EditUser
{
    public class Request
    {
        public string? Id { get; set; }
        public string? Firstname { get; set; }
        public string? Surname { get; set; }
        public string? PhoneNumber { get; set; }
        public string? RoleId { get; set; }
        public List<string>? SecondaryRoleNames { get; set; }

        public IEnumerable<ViewRole.Response>? Roles { get; set; }

        /// <summary>
        /// Returns a new Request with the same field values but an empty Roles list, so the role
        /// list is not carried in the copy; SecondaryRoleNames refers to the same list instance.
        /// </summary>
        public Request Regenerate()
        {
            return new Request
            {
                Id = Id,
                Firstname = Firstname,
                Surname = Surname,
                PhoneNumber = PhoneNumber,
                RoleId = RoleId,
                SecondaryRoleNames = SecondaryRoleNames,
                Roles = new List<ViewRole.Response>()
            };
        }
    }
}
