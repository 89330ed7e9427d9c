using System.Security.Claims;
using Bunit.TestDoubles;
using ClientServicesApi;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Components;
using PELDERIX.Components;

namespace PELDERIX.ClientServices.Tests;

/// <summary>
/// The app's services joined as Program joins them, its API client going to the stand-in API in-process,
/// and a user signed in through the app's own claims factory.
/// </summary>
public abstract class AppTestContext : MudTestContext
{
    protected readonly WebApplicationFactory<Store> Api = new();
    private readonly BunitAuthorizationContext _authorization;
    private string _email = "";

    protected AppTestContext()
    {
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string?> { ["ApiBaseAddress"] = "http://localhost/" })
            .Build();
        Services.AddSingleton<IConfiguration>(configuration);
        Program.AddClientServices(Services, configuration);
        Services.AddHttpClient("ClientServicesAPI").ConfigurePrimaryHttpMessageHandler(() => Api.Server.CreateHandler());
        Services.AddSingleton<IAccessTokenProvider>(new TokenProvider(() => SignIn.IssueAccessToken(_email)));
        Services.AddSingleton<IWebAssemblyHostEnvironment>(new HostEnvironment());
        _authorization = AddAuthorization();
    }

    protected Store Store => Api.Services.GetRequiredService<Store>();

    /// <summary>
    /// Signs the person in as the program does: the claims factory asks the API for their claims.
    /// </summary>
    protected async Task<ClaimsPrincipal> SignInAsync(string email)
    {
        _email = email;
        var factory = Services.GetRequiredService<AccountClaimsPrincipalFactory<RemoteUserAccount>>();
        var account = new RemoteUserAccount { AdditionalProperties = new Dictionary<string, object> { ["preferred_username"] = email, ["name"] = email } };
        var user = await factory.CreateUserAsync(account, new RemoteAuthenticationUserOptions { AuthenticationType = "oidc", NameClaim = "name", RoleClaim = ClaimTypes.Role });

        _authorization.SetAuthorized(email);
        _authorization.SetClaims(user.Claims.Where(c => c.Type != ClaimTypes.Role && c.Type != "name").ToArray());
        _authorization.SetRoles(user.FindAll(ClaimTypes.Role).Select(c => c.Value).ToArray());
        return user;
    }

    /// <summary>
    /// Picks a value in the app's select with that label, as a user's choice does.
    /// </summary>
    protected static Task Choose<TComponent, T>(IRenderedComponent<TComponent> within, string label, T value) where TComponent : class, IComponent
    {
        var select = within.FindComponents<FASelect<T>>().First(s => s.Instance.Label == label);
        return select.InvokeAsync(() => select.Instance.ValueChanged.InvokeAsync(value));
    }

    /// <summary>
    /// Clicks the first button of that text once it is there.
    /// </summary>
    protected static void Click<T>(IRenderedComponent<T> within, string text) where T : IComponent =>
        within.WaitForAssertion(() => within.FindAll("button").First(b => b.TextContent.Trim().Equals(text, StringComparison.OrdinalIgnoreCase)).Click());

    /// <summary>
    /// The last table row naming the text.
    /// </summary>
    protected static AngleSharp.Dom.IElement Row<T>(IRenderedComponent<T> within, string text) where T : IComponent =>
        within.FindAll("tr").Last(r => r.TextContent.Contains(text));

    private class HostEnvironment : IWebAssemblyHostEnvironment
    {
        public string Environment => "Development";
        public string BaseAddress => "http://localhost/";
    }

    private class TokenProvider(Func<string> token) : IAccessTokenProvider
    {
        public ValueTask<AccessTokenResult> RequestAccessToken() => RequestAccessToken(new AccessTokenRequestOptions());

        public ValueTask<AccessTokenResult> RequestAccessToken(AccessTokenRequestOptions options) =>
            ValueTask.FromResult(new AccessTokenResult(AccessTokenResultStatus.Success, new AccessToken { Value = token(), Expires = DateTimeOffset.Now.AddMinutes(1) }, null, null));
    }

    protected override async Task DisposeAllAsync()
    {
        await base.DisposeAllAsync();
        await Api.DisposeAsync();
    }
}
