/*
 * Bundles a set of user views with the search filter and page number sent alongside them, the
 * roles that can be chosen, and a total count.
 */
using PELDERIX.ClientServices.Web.Client.Components.Management.Roles.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Management.Users.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Management.Users.Model.ViewAll;
public class ViewAllUsers
{
    public class Response    
    {
        public string? SearchFilter { get; set; }
        public int? Page { get; set; }        
        public IEnumerable<ViewUser.Response>? Users { get; set; }
        public IEnumerable<ViewRole.Response>? AvailableRoles { get; set; }
        /// <summary>
        /// Not nullable, so it reads zero when the payload omits it, while Page stays null.
        /// </summary>
        public int TotalCount { get; set; }        
    }
}
