/*
 * Describes a single user: id, names, email, a soft-delete flag and the roles assigned to them.
 */
using PELDERIX.ClientServices.Web.Client.Components.Management.Roles.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Management.Users.Model.View;
public class ViewUser
{
    public class Response
    {
        public string? Id { get; set; }
        public string? Firstname { get; set; }
        public string? Surname { get; set; }
        public string? Email { get; set; }
        public bool IsSoftDeleted { get; set; }               
        /// <summary>
        /// Unlike the claim list, this has no default and stays null when the payload omits it.
        /// </summary>
        public ICollection<ViewRole.Response>? UserRoles { get; set; }
    }    
}
