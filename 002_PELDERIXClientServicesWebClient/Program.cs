/*
 * Starts the Blazor WebAssembly client. It mounts the root components, turns the configured API
 * and sign-in addresses into absolute ones based on the app's own address, registers the services
 * and runs the host. AddClientServices is public and static so the registrations can be made
 * outside this start-up too.
 */
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using MudBlazor.Services;
using PELDERIX.ClientServices.Web.Client;
using PELDERIX.ClientServices.Web.Client.Authorization.Policies;
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

// The API and the sign-in service are addressed from configuration, relative to where the app is served.
var appAddress = new Uri(builder.HostEnvironment.BaseAddress);
builder.Configuration["ApiBaseAddress"] = new Uri(appAddress, builder.Configuration["ApiBaseAddress"]).ToString();
builder.Configuration["Oidc:Authority"] = new Uri(appAddress, builder.Configuration["Oidc:Authority"]).ToString();

Program.AddClientServices(builder.Services, builder.Configuration);

await builder.Build().RunAsync();

public partial class Program
{
    /// <summary>
    /// The app's services, as the program and its tests join them.
    /// </summary>
    public static void AddClientServices(IServiceCollection services, IConfiguration configuration)
    {
        services.AddMudServices();

        services.AddTransient<CustomAuthorizationMessageHandler>();
        // Every client made under this name sends its requests through
        // CustomAuthorizationMessageHandler.
        services.AddHttpClient("ClientServicesAPI", client => client.BaseAddress = new Uri(configuration["ApiBaseAddress"]!))
            .AddHttpMessageHandler<CustomAuthorizationMessageHandler>();
        // An injected HttpClient, and the AuthClient built on it, come from the named client, so
        // both carry the handler and the API base address.
        services.AddScoped(sp => sp.GetRequiredService<IHttpClientFactory>().CreateClient("ClientServicesAPI"));
        services.AddScoped(sp => new AuthClient(sp.GetRequiredService<HttpClient>()));

        services.AddScoped<ICurrentUserService, CurrentUserService>();
        services.AddScoped<BackButtonManager>();
        services.AddScoped<IMailTo, MailTo>();

        services.AddOidcAuthentication(options => configuration.Bind("Oidc", options.ProviderOptions))
            .AddAccountClaimsPrincipalFactory<CustomAccountClaimsFactory>();
        services.AddAuthorizationCore(options => options.AddPolicy(Policies.IS_ENABLED, Policies.IsEnabledPolicy()));
        services.AddCascadingAuthenticationState();
    }
}
