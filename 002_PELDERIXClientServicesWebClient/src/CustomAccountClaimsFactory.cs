/*
 * Extends the principal built after sign-in. An unauthenticated principal is returned unchanged.
 * An authenticated one is checked against the claims endpoint and rejected with a Locked
 * HttpRequestException if disabled. Otherwise it gets an IsEnabled claim and one role claim per
 * returned role name. Along the way the factory loads the user record by email and stores it and
 * the roles in ICurrentUserService for other components to read.
 */
using System.Net;
using System.Security.Claims;
using PELDERIX.ClientServices.Web.Client.Components.Management.Users.Model.UserClaims;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication.Internal;
using PELDERIX.ClientServices.Web.Client.Components.Management.Users.Model.View;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using System.Net.Http.Json;
namespace PELDERIX.ClientServices.Web.Client;


public class CustomAccountClaimsFactory(
    IAccessTokenProviderAccessor accessor,
    IHttpClientFactory clientFactory,
    ICurrentUserService currentUser)
    : AccountClaimsPrincipalFactory<RemoteUserAccount>(accessor)
{
    private readonly IHttpClientFactory _clientFactory = clientFactory;
    private readonly ICurrentUserService _currentUser = currentUser;

    public override async ValueTask<ClaimsPrincipal> CreateUserAsync(RemoteUserAccount account, RemoteAuthenticationUserOptions options)
    {
        var initialUser = await base.CreateUserAsync(account, options);

        if (!initialUser.Identity!.IsAuthenticated)
            return initialUser;
        var userIdentity = (ClaimsIdentity)initialUser.Identity;

        var httpClient = _clientFactory.CreateClient("ClientServicesAPI");

        GetUserClaims.Response response = new();

        try
        {
            response = await httpClient.GetFromJsonAsync<GetUserClaims.Response>("api/UserClaims/V1");
        }
        catch (AccessTokenNotAvailableException exception)
        {
            // Redirect sends the browser to sign in to obtain a token.
            exception.Redirect();
        }

        if (!response.IsEnabled)
            throw new HttpRequestException(null, null, HttpStatusCode.Locked);

        userIdentity.AddClaim(new Claim("IsEnabled", "True"));

        await InitializeCurrentUserAsync(httpClient, userIdentity);

        // Roles go to the current-user service and, separately, onto the identity as role claims.
        SetCurrentUserRoles(response.RoleClaims);

        foreach (var roleName in response.RoleClaims)
        {
            userIdentity.AddClaim(new Claim(ClaimTypes.Role, roleName));
        }

        return initialUser;
    }

    private async Task InitializeCurrentUserAsync(HttpClient httpClient, ClaimsIdentity userIdentity)
    {
        // Single throws unless the identity carries exactly one preferred_username claim; that
        // value is the lookup email.
        var email = userIdentity.Claims.Single(x => x.Type == "preferred_username").Value;
        var user = await httpClient.GetFromJsonAsync<ViewUser.Response>("api/User/GetByEmail/V1/" + email);
        _currentUser.Set(user!);
    }

    private void SetCurrentUserRoles(IEnumerable<string?> roleNames)
    {
        _currentUser.SetRoles(roleNames);
    }
}
