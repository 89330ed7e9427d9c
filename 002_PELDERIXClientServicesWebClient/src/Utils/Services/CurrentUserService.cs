/*
 * Holds the signed-in user's record and role names. Set keeps only the first user it receives, and
 * SetRoles replaces RoleNames outright. Each role helper is a case-sensitive string comparison
 * against RoleNames.
 */
using PELDERIX.ClientServices.Web.Client.Components.Management.Users.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Utils.Services;

public class CurrentUserService : ICurrentUserService
{
    public bool IsAuthenticated { get; set; }
    public string? UserId => User?.Id;
    
    public void Set(ViewUser.Response user)
    {
        if (User is null)
            User = user;
    }
    
    public void SetRoles(IEnumerable<string?> roleNames)
    {
        RoleNames = roleNames;
    }

    public ViewUser.Response? User { get; set; }
    
    public IEnumerable<string?> RoleNames { get; set; }

    /// <summary>
    /// RoleNames is null until SetRoles runs, and Any on null throws, so roles must be set before
    /// any check.
    /// </summary>
    public bool IsInRole(string? roleName)
        => RoleNames.Any(x => x == roleName);
    
    public bool IsSuperAdmin()
        => IsInRole("Super Admin");
    
    public bool IsAdmin()
        => IsInRole("Admin");
    
    public bool IsEditOwn()
        => IsInRole("Edit Own");
    
    public bool IsViewOwn()
        => IsInRole("View Own");

    public bool IsClientVerifier()
        => IsInRole("Client Verifier");

    public bool CanVerify()
        => IsInRole("Client Verifier") || IsInRole("Super Admin");

    public bool IsAtLeastAdmin()
        => IsInRole("Admin") || IsInRole("Super Admin");
}
