// Stand-in for the Client Services API: the GDPR, Conflict and ClientTeam endpoints.
using System.Text.Json.Nodes;

namespace ClientServicesApi.Api;

public static class ClientRecords
{
    private static readonly string[] GdprFields = ["subProcessorContactListId", "nonStandardSubProcessorNotification", "breachNotificationContactListId", "nonStandardDetails"];

    private static readonly string[] TeamFields = ["clientRoleTypeId", "isClientOwner", "isClientLead"];

    /// <summary>
    /// A row of a conflict or team table: the link with its user's name and email.
    /// </summary>
    private static JsonObject UserRow(Store store, JsonObject link)
    {
        var row = link.Copy();
        var user = store.Find("Users", link.Str("userId"));
        row["firstname"] = user?.Str("firstname");
        row["surname"] = user?.Str("surname");
        row["email"] = user?.Str("email");
        row["name"] = $"{user?.Str("firstname")} {user?.Str("surname")}";
        return row;
    }

    private static IEnumerable<JsonObject> UserRows(Store store, HttpRequest request, string table)
    {
        var search = request.Text("searchFilter");
        return store.Where(table, "clientId", request.Int("clientId") ?? 0).Select(link => UserRow(store, link))
            .Where(row => row.Contains("name", search) || row.Contains("email", search));
    }

    /// <summary>
    /// The enabled users not yet in the client's table, for the add dialogs.
    /// </summary>
    private static JsonArray FreeUsers(Store store, string table, int clientId) =>
        Api.Array(store.Table("Users")
            .Where(u => u["isEnabled"]?.GetValue<bool>() ?? true)
            .Where(u => Link(store, table, u.Str("id"), clientId) is null)
            .Select(u => (JsonNode?)Users.View(store, u)));

    private static List<(string, string)> UserFailures(Store store, string table, JsonObject posted, string already)
    {
        var failures = new List<(string, string)>();
        if (store.Find("Users", posted.Str("userId")) is null) failures.Add(("User", "Please select a user."));
        else if (Link(store, table, posted.Str("userId"), posted.Num("clientId")) is not null) failures.Add(("User", already));
        return failures;
    }

    private static IResult? InvalidRoleType(JsonObject posted, List<(string, string)> failures)
    {
        if (posted.Num("clientRoleTypeId") is < 1 or > 7) failures.Add(("ClientRoleTypeId", "Please select a client role type."));
        return failures.Count > 0 ? Api.Invalid([.. failures]) : null;
    }

    /// <summary>
    /// The user's row in a conflict or team table of the client.
    /// </summary>
    private static JsonObject? Link(Store store, string table, string? userId, int? clientId) =>
        store.Where(table, "clientId", clientId ?? 0).FirstOrDefault(link => link.Str("userId") == userId);

    private static JsonObject GdprForm(Store store, int clientId, JsonObject? gdpr)
    {
        var form = gdpr?.Copy(["clientId", .. GdprFields]) ?? new JsonObject { ["clientId"] = clientId };
        form["contactLists"] = Api.Array(store.Where("ContactLists", "clientId", clientId));
        return form;
    }

    /// <summary>
    /// Both lists are the client's own; a non-standard clause needs its details.
    /// </summary>
    private static IResult? InvalidGdpr(Store store, JsonObject posted)
    {
        var failures = new List<(string, string)>();
        foreach (var (field, property) in new[] { ("subProcessorContactListId", "SubProcessorContactListId"), ("breachNotificationContactListId", "BreachNotificationContactListId") })
        {
            if (store.Find("ContactLists", posted.Num(field)) is not { } list || list.Num("clientId") != posted.Num("clientId"))
            {
                failures.Add((property, "Please select a contact list."));
            }
        }
        if (posted["nonStandardSubProcessorNotification"]?.GetValue<bool>() == true && string.IsNullOrWhiteSpace(posted.Str("nonStandardDetails")))
        {
            failures.Add(("NonStandardDetails", "Please enter details of the non-standard contract clause."));
        }
        return failures.Count > 0 ? Api.Invalid([.. failures]) : null;
    }

    public static void MapClientRecords(this WebApplication app, Store store)
    {
        // GDPR: one record per client, found by the client's id.
        app.MapGet("api/GDPR/View/V1/{clientId:int}", (int clientId) =>
        {
            if (store.Where("GDPR", "clientId", clientId).FirstOrDefault() is not { } gdpr) return Results.Json(new JsonObject { ["clientId"] = 0 });
            var view = gdpr.Copy(["clientId", .. GdprFields]);
            view["subProcessorContactList"] = store.Find("ContactLists", gdpr.Num("subProcessorContactListId"))?.Copy();
            view["breachNotificationContactList"] = store.Find("ContactLists", gdpr.Num("breachNotificationContactListId"))?.Copy();
            return Results.Json(view);
        });

        app.MapGet("api/GDPR/Create/V1/{clientId:int}", (int clientId) =>
            store.Find("Clients", clientId) is null ? Results.NotFound() : Results.Json(GdprForm(store, clientId, null)));

        app.MapPost("api/GDPR/Create/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            if (store.Find("Clients", posted.Num("clientId")) is null) return Results.NotFound();
            if (store.Where("GDPR", "clientId", posted.Num("clientId")).Any()) return Results.Conflict();
            if (InvalidGdpr(store, posted) is { } invalid) return invalid;
            store.Add("GDPR", new JsonObject { ["clientId"] = posted.Num("clientId") }.Update(posted, GdprFields));
            return Results.Ok();
        });

        app.MapGet("api/GDPR/Edit/V1/{clientId:int}", (int clientId) =>
            store.Where("GDPR", "clientId", clientId).FirstOrDefault() is { } gdpr ? Results.Json(GdprForm(store, clientId, gdpr)) : Results.NotFound());

        app.MapPost("api/GDPR/Edit/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            if (store.Where("GDPR", "clientId", posted.Num("clientId")).FirstOrDefault() is not { } gdpr) return Results.NotFound();
            if (InvalidGdpr(store, posted) is { } invalid) return invalid;
            gdpr.Update(posted, GdprFields);
            return Results.Ok();
        });

        app.MapPost("api/GDPR/Delete/V1/{clientId:int}", (int clientId) =>
            store.Table("GDPR").RemoveAll(gdpr => gdpr.Num("clientId") == clientId) > 0 ? Results.Ok() : Results.NotFound());

        // Conflict: users who must not see the client.
        app.MapGet("api/Conflict/ViewAll/ByClient/V1", (HttpRequest request) =>
        {
            var (items, total) = request.Page(UserRows(store, request, "Conflicts"));
            return Results.Json(new { conflicts = items, totalCount = total, page = request.Int("page") ?? 0, searchFilter = request.Text("searchFilter") });
        });

        app.MapGet("api/Conflict/Create/V1/{clientId:int}", (int clientId) =>
            store.Find("Clients", clientId) is null ? Results.NotFound() : Results.Json(new JsonObject { ["clientId"] = clientId, ["users"] = FreeUsers(store, "Conflicts", clientId) }));

        app.MapPost("api/Conflict/Create/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            if (store.Find("Clients", posted.Num("clientId")) is null) return Results.NotFound();
            var failures = UserFailures(store, "Conflicts", posted, "This user is already in conflict with the client.");
            if (failures.Count > 0) return Api.Invalid([.. failures]);
            store.Add("Conflicts", new JsonObject { ["clientId"] = posted.Num("clientId"), ["userId"] = posted.Str("userId") });
            return Results.Ok();
        });

        app.MapPost("api/Conflict/Delete/V1", (HttpRequest request) =>
            store.Remove("Conflicts", request.Int("conflictId")) ? Results.Ok() : Results.NotFound());

        // ClientTeam: the users who work on the client ("My clients" on the clients list).
        app.MapGet("api/ClientTeam/ViewAll/ByClient/V1", (HttpRequest request) =>
        {
            var (items, total) = request.Page(UserRows(store, request, "ClientTeams"));
            return Results.Json(new { clientTeams = items, totalCount = total, page = request.Int("page") ?? 0, searchFilter = request.Text("searchFilter") });
        });

        app.MapGet("api/ClientTeam/Create/V1/{clientId:int}", (int clientId) =>
            store.Find("Clients", clientId) is null ? Results.NotFound()
                : Results.Json(new JsonObject { ["clientId"] = clientId, ["clientRoleTypeId"] = 1, ["users"] = FreeUsers(store, "ClientTeams", clientId) }));

        app.MapPost("api/ClientTeam/Create/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            if (store.Find("Clients", posted.Num("clientId")) is null) return Results.NotFound();
            if (InvalidRoleType(posted, UserFailures(store, "ClientTeams", posted, "This user is already in the client team.")) is { } invalid) return invalid;
            store.Add("ClientTeams", new JsonObject { ["clientId"] = posted.Num("clientId"), ["userId"] = posted.Str("userId") }.Update(posted, TeamFields));
            return Results.Ok();
        });

        app.MapGet("api/ClientTeam/Edit/V1", (HttpRequest request) =>
            Link(store, "ClientTeams", request.Text("userId"), request.Int("clientId")) is { } member
                ? Results.Json(member.Copy(["userId", "clientId", .. TeamFields])) : Results.NotFound());

        app.MapPost("api/ClientTeam/Edit/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            if (Link(store, "ClientTeams", posted.Str("userId"), posted.Num("clientId")) is not { } member) return Results.NotFound();
            if (InvalidRoleType(posted, []) is { } invalid) return invalid;
            member.Update(posted, TeamFields);
            return Results.Ok();
        });

        app.MapPost("api/ClientTeam/Delete/V1", (HttpRequest request) =>
            store.Remove("ClientTeams", request.Int("clientTeamId")) ? Results.Ok() : Results.NotFound());
    }
}
