/*
 * Role fields the edit dialog loads, binds and posts back; Id is never edited.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Management.Roles.Edit.Model;

public class EditRole
{
    public class Request
    {
        public string Id { get; set; } = null!;
        public string Name { get; set; } = null!;
        public bool IsSecondary { get; set; }
        public string? Description { get; set; }
    }
}
