// Stand-in for the Client Services API and its sign-in service, and the host of the built app:
// `dotnet run --project stubs/ClientServicesApi` starts all three at one local address.
using ClientServicesApi.Api;

namespace ClientServicesApi;

public static class Host
{
    public static void Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Services.AddSingleton(new Store(Path.Combine(AppContext.BaseDirectory, "seed.json")));

        var app = builder.Build();
        var store = app.Services.GetRequiredService<Store>();

        // One request at a time touches the in-memory store.
        var storeLock = new SemaphoreSlim(1);
        app.Use(async (context, next) =>
        {
            await storeLock.WaitAsync();
            try { await next(); } finally { storeLock.Release(); }
        });

        // The API answers only a signed-in person.
        app.UseWhen(context => context.Request.Path.StartsWithSegments("/api"), api => api.Use(async (context, next) =>
        {
            if (SignIn.EmailFor(context.Request.Headers.Authorization.ToString().Replace("Bearer ", "")) is null)
            {
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                return;
            }
            await next();
        }));

        app.UseBlazorFrameworkFiles();
        app.UseStaticFiles();

        app.MapSignIn();
        app.MapUsers(store);
        app.MapClients(store);
        app.MapEmployers(store);
        app.MapSchemes(store);
        app.MapContacts(store);
        app.MapManage(store);
        app.MapClientRecords(store);
        app.MapClientServices(store);
        app.MapClientEmployers(store);

        app.Map("/api/{**path}", () => Results.NotFound());
        app.MapFallbackToFile("index.html");

        app.Run();
    }
}
