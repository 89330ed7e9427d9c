/*
 * Attaches access tokens only to requests whose URL falls under one of three fixed API base
 * addresses or the configured ApiBaseAddress value.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;

namespace PELDERIX.ClientServices.Web.Client;

public class CustomAuthorizationMessageHandler : AuthorizationMessageHandler
{
    public CustomAuthorizationMessageHandler(IAccessTokenProvider provider, NavigationManager navigation, IConfiguration configuration)
        : base(provider, navigation)
        => ConfigureHandler(authorizedUrls: new[] { "https://uat.portal-api.example", "https://preprod.portal-api.example", "https://portal-api.example", configuration["ApiBaseAddress"]! });
}
