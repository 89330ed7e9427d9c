// Stand-in for the Client Services API: the signed-in user's claims and users by email.
using System.Text.Json.Nodes;

namespace ClientServicesApi.Api;

public static class Users
{
    public static JsonObject View(Store store, JsonObject user)
    {
        var view = user.Copy("id", "firstname", "surname", "email", "phoneNumber");
        view["isSoftDeleted"] = !(user["isEnabled"]?.GetValue<bool>() ?? true);
        view["userRoles"] = Api.Array(RoleNames(store, user).Select(name => (JsonNode?)store.Where("Roles", "name", name).FirstOrDefault()));
        return view;
    }

    /// <summary>
    /// The user's primary role and secondary roles, by name.
    /// </summary>
    public static IEnumerable<string> RoleNames(Store store, JsonObject user) =>
        new[] { store.Find("Roles", user.Str("roleId"))?.Str("name") }
            .Concat(user["secondaryRoleNames"]?.AsArray().Select(n => n?.ToString()) ?? [])
            .OfType<string>();

    public static void MapUsers(this WebApplication app, Store store)
    {
        app.MapGet("api/UserClaims/V1", (HttpContext context) =>
        {
            var user = context.User(store);
            return Results.Json(new
            {
                isEnabled = user?["isEnabled"]?.GetValue<bool>() ?? false,
                roleClaims = user is null ? [] : RoleNames(store, user)
            });
        });

        app.MapGet("api/User/GetByEmail/V1/{email}", (string email) =>
            store.Where("Users", "email", email).FirstOrDefault() is { } user ? Results.Json(View(store, user)) : Results.NotFound());
    }
}
