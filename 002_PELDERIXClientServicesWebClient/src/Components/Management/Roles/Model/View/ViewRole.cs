/*
 * Shape of one role returned for viewing. It includes a normalized name and a flag telling whether
 * the role can be deleted.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Management.Roles.Model.View;

public class ViewRole
{
    public class Response
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string? NormalizedName { get; set; }
        public bool IsSecondary { get; set; }
        public string? Description { get; set; }
        public bool CanBeDeleted { get; set; }
    }
}
