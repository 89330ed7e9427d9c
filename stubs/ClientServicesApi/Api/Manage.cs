// Stand-in for the Client Services API: the Service (catalogue), User and Role endpoints.
using System.Text.Json.Nodes;

namespace ClientServicesApi.Api;

public static class Manage
{
    private static readonly string[] ServiceFields = ["name", "description", "serviceCategoryId"];
    private static readonly string[] RoleFields = ["name", "isSecondary", "description"];

    private static JsonObject ServiceView(Store store, JsonObject service)
    {
        var view = service.Copy();
        view["canBeDeleted"] = !store.Where("ClientServices", "serviceId", service.Num("id")).Any();
        return view;
    }

    private static JsonObject RoleView(Store store, JsonObject role)
    {
        var view = role.Copy();
        view["canBeDeleted"] = !store.Table("Users").Any(u => Users.RoleNames(store, u).Contains(role.Str("name")));
        return view;
    }

    private static IResult? Invalid(Store store, string table, JsonObject posted, params (string Field, string Property, string Message)[] required)
    {
        var failures = required.Where(r => string.IsNullOrWhiteSpace(posted.Str(r.Field)) || posted.Str(r.Field) == "0")
            .Select(r => (r.Property, r.Message)).ToList();
        if (failures.Count == 0 && store.Table(table).Any(row => row.Str("id") != posted.Str("id") && string.Equals(row.Str("name"), posted.Str("name")?.Trim(), StringComparison.OrdinalIgnoreCase)))
        {
            failures.Add(("Name", "This name is already taken."));
        }
        return failures.Count > 0 ? Api.Invalid(failures.ToArray()) : null;
    }

    /// <summary>
    /// The user's form: their details and the roles to choose from.
    /// </summary>
    private static JsonObject UserForm(Store store, JsonObject user)
    {
        user["roles"] = Api.Array(store.Table("Roles").Select(r => (JsonNode?)RoleView(store, r)));
        return user;
    }

    public static void MapManage(this WebApplication app, Store store)
    {
        app.MapGet("api/Service/ViewAll/V1", (HttpRequest request) =>
        {
            var rows = store.Table("Services")
                .Where(s => s.Contains("name", request.Text("nameFilter")))
                .Where(s => request.Int("serviceCategoryIdFilter") is null or 0 || s.Num("serviceCategoryId") == request.Int("serviceCategoryIdFilter"));
            var (items, total) = request.Page(rows, s => ServiceView(store, s));
            return Results.Json(new { services = items, totalCount = total });
        });

        app.MapGet("api/Service/View/V1/{serviceId:int}", (int serviceId) =>
            store.Find("Services", serviceId) is { } service ? Results.Json(ServiceView(store, service)) : Results.NotFound());

        app.MapGet("api/Service/Create/V1", () => Results.Json(new { serviceCategoryId = 0, name = "", description = "" }));

        app.MapPost("api/Service/Create/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            if (Invalid(store, "Services", posted, ("name", "Name", "Please enter a name"), ("serviceCategoryId", "ServiceCategoryId", "Please select a service category")) is { } invalid)
            {
                return invalid;
            }
            var service = store.Add("Services", new JsonObject { ["isOther"] = false }.Update(posted, ServiceFields));
            return Results.Json(service.Num("id"));
        });

        app.MapGet("api/Service/Edit/V1/{serviceId:int}", (int serviceId) =>
            store.Find("Services", serviceId) is { } service ? Results.Json(service.Copy(["id", .. ServiceFields])) : Results.NotFound());

        app.MapPost("api/Service/Edit/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            if (store.Find("Services", posted["id"]) is not { } service)
            {
                return Results.NotFound();
            }
            if (Invalid(store, "Services", posted, ("name", "Name", "Please enter a name"), ("serviceCategoryId", "ServiceCategoryId", "Please select a service category")) is { } invalid)
            {
                return invalid;
            }
            service.Update(posted, ServiceFields);
            return Results.Ok();
        });

        app.MapPost("api/Service/Delete/V1/{serviceId:int}", (int serviceId) =>
            store.Find("Services", serviceId) is { } service && ServiceView(store, service)["canBeDeleted"]!.GetValue<bool>()
                ? Results.Ok(store.Remove("Services", serviceId))
                : Results.Conflict());

        app.MapGet("api/User/ViewAll/V1", (HttpRequest request) =>
        {
            var search = request.Text("searchFilter");
            var rows = store.Table("Users").Where(u => u.Contains("firstname", search) || u.Contains("surname", search) || u.Contains("email", search));
            var (items, total) = request.Page(rows, u => Users.View(store, u));
            return Results.Json(new { users = items, availableRoles = Api.Array(store.Table("Roles")), totalCount = total });
        });

        app.MapGet("api/User/View/V1/{userId}", (string userId) =>
            store.Find("Users", userId) is { } user ? Results.Json(Users.View(store, user)) : Results.NotFound());

        app.MapGet("api/User/Create/V1", () => Results.Json(UserForm(store, new JsonObject { ["secondaryRoleNames"] = new JsonArray() })));

        app.MapPost("api/User/Create/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            var failures = new List<(string, string)>();
            if (string.IsNullOrWhiteSpace(posted.Str("email")))
            {
                failures.Add(("Email", "Please enter an email"));
            }
            else if (store.Where("Users", "email", posted.Str("email")!.Trim()).Any())
            {
                failures.Add(("Email", "A user with this email already exists."));
            }
            if (store.Find("Roles", posted["roleId"])?["isSecondary"]?.GetValue<bool>() != false)
            {
                failures.Add(("RoleId", "Please select a role"));
            }
            if (failures.Count > 0)
            {
                return Api.Invalid(failures.ToArray());
            }
            var user = store.Add("Users", new JsonObject { ["id"] = Guid.NewGuid().ToString(), ["isEnabled"] = true, ["phoneNumber"] = "" }
                .Update(posted, "firstname", "surname", "email", "roleId", "secondaryRoleNames"));
            user["email"] = user.Str("email")!.Trim();
            return Results.Ok();
        });

        app.MapGet("api/User/Edit/V1/{userId}", (string userId) =>
            store.Find("Users", userId) is { } user
                ? Results.Json(UserForm(store, user.Copy("id", "firstname", "surname", "phoneNumber", "roleId", "secondaryRoleNames")))
                : Results.NotFound());

        app.MapPost("api/User/Edit/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            if (store.Find("Users", posted["id"]) is not { } user)
            {
                return Results.NotFound();
            }
            if (store.Find("Roles", posted["roleId"])?["isSecondary"]?.GetValue<bool>() != false)
            {
                return Api.Invalid(("RoleId", "Please select a role"));
            }
            user.Update(posted, "firstname", "surname", "phoneNumber", "roleId", "secondaryRoleNames");
            return Results.Ok();
        });

        // A deleted user is kept, soft-deleted: disabled, so the sign-in refuses them.
        app.MapPost("api/User/Delete/V1/{userId}", (string userId) =>
        {
            if (store.Find("Users", userId) is not { } user)
            {
                return Results.NotFound();
            }
            user["isEnabled"] = false;
            return Results.Ok();
        });

        app.MapGet("api/Role/ViewAll/V1", (HttpRequest request) =>
        {
            var rows = store.Table("Roles").Where(r => r.Contains("name", request.Text("nameFilter")));
            var (items, total) = request.Page(rows, r => RoleView(store, r));
            return Results.Json(new { roles = items, totalCount = total });
        });

        app.MapGet("api/Role/Create/V1", () => Results.Json(new { name = "", isSecondary = false, description = "" }));

        app.MapPost("api/Role/Create/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            if (Invalid(store, "Roles", posted, ("name", "Name", "Please enter a name"), ("description", "Description", "Please enter a description")) is { } invalid)
            {
                return invalid;
            }
            var role = store.Add("Roles", new JsonObject { ["id"] = Guid.NewGuid().ToString() }.Update(posted, RoleFields));
            role["normalizedName"] = role.Str("name")!.ToUpperInvariant();
            return Results.Ok();
        });

        app.MapGet("api/Role/Edit/V1/{roleId}", (string roleId) =>
            store.Find("Roles", roleId) is { } role ? Results.Json(role.Copy(["id", .. RoleFields])) : Results.NotFound());

        app.MapPost("api/Role/Edit/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            if (store.Find("Roles", posted["id"]) is not { } role)
            {
                return Results.NotFound();
            }
            if (Invalid(store, "Roles", posted, ("name", "Name", "Please enter a name"), ("description", "Description", "Please enter a description")) is { } invalid)
            {
                return invalid;
            }
            var oldName = role.Str("name");
            role.Update(posted, RoleFields);
            role["normalizedName"] = role.Str("name")!.ToUpperInvariant();
            foreach (var names in store.Table("Users").Select(u => u["secondaryRoleNames"]).OfType<JsonArray>())
            {
                foreach (var name in names.Where(n => n?.ToString() == oldName).ToList())
                {
                    names[names.IndexOf(name)] = role.Str("name");
                }
            }
            return Results.Ok();
        });

        app.MapPost("api/Role/Delete/V1/{roleId}", (string roleId) =>
            store.Find("Roles", roleId) is { } role && RoleView(store, role)["canBeDeleted"]!.GetValue<bool>()
                ? Results.Ok(store.Remove("Roles", roleId))
                : Results.Conflict());
    }
}
