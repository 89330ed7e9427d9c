using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

namespace PELDERIX.ClientServices.Web.Client;

public class CustomAuthorizationMessageHandler : AuthorizationMessageHandler
{
    public CustomAuthorizationMessageHandler(IAccessTokenProvider provider, NavigationManager navigation)
        : base(provider, navigation)
        => ConfigureHandler(authorizedUrls: new[] { "https://uat.portal-api.example", "https://preprod.portal-api.example", "https://portal-api.example" });
}
