/*
 * Shape of one page of roles: the applied name filter, the page number, the role entries (which
 * may be null) and a total count.
 */
using PELDERIX.ClientServices.Web.Client.Components.Management.Roles.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Management.Roles.Model.ViewAll;

public class ViewAllRoles
{
    public class Response
    {
        public string? NameFilter { get; set; } = null!;
        public int? Page { get; set; }
        public IEnumerable<ViewRole.Response?> Roles { get; set; } = null!;
        public int TotalCount { get; set; }
    }
}
