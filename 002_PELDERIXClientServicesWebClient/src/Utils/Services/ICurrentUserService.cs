/*
 * Contract for the signed-in user's state: an authentication flag, a user record set through Set,
 * role names set through SetRoles, and role queries such as IsInRole and IsAtLeastAdmin.
 */
using PELDERIX.ClientServices.Web.Client.Utils.Constants;

namespace PELDERIX.ClientServices.Web.Client.Utils.Services;

public interface ICurrentUserService
{
    bool IsAuthenticated { get; set; }
    Components.Management.Users.Model.View.ViewUser.Response? User { get; set; }
    string? UserId { get; }
    void Set(Components.Management.Users.Model.View.ViewUser.Response user);
    void SetRoles(IEnumerable<string> roleNames);
    bool CanVerify();
    bool IsAdmin();
    bool IsClientVerifier();
    bool IsEditOwn();
    bool IsInRole(string roleName);
    bool IsSuperAdmin();
    bool IsViewOwn();
    bool IsAtLeastAdmin();
}
