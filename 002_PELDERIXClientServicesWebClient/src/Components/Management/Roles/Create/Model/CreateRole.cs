/*
 * Holds the role name, secondary-role flag and description that the role-creation dialog loads,
 * edits and posts.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Management.Roles.Create.Model;

public class CreateRole
{
    public class Request
    {
        public string? Name { get; set; }

        public bool IsSecondary { get; set; }

        public string? Description { get; set; }
    }
}
