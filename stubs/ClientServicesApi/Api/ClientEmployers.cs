// Stand-in for the Client Services API: the ClientEmployer endpoints.
using System.Text.Json.Nodes;

namespace ClientServicesApi.Api;

public static class ClientEmployers
{
    private static JsonObject? Link(Store store, int? clientId, int? employerId) =>
        store.Where("ClientEmployers", "clientId", clientId).FirstOrDefault(link => link.Num("employerId") == employerId);

    public static void MapClientEmployers(this WebApplication app, Store store)
    {
        // The client's employers, searched by name and sorted by name.
        app.MapGet("api/ClientEmployer/ViewAll/ByClient/V1", (HttpRequest request) =>
        {
            var clientId = request.Int("clientId");
            var client = store.Find("Clients", clientId);
            var rows = store.Where("ClientEmployers", "clientId", clientId)
                .Select(link => store.Find("Employers", link.Num("employerId")))
                .OfType<JsonObject>()
                .Where(employer => employer.Contains("name", request.Text("searchTerm")))
                .OrderBy(employer => employer.Str("name"), StringComparer.OrdinalIgnoreCase)
                .Select(employer => new JsonObject
                {
                    ["clientId"] = clientId,
                    ["employerId"] = employer.Num("id"),
                    ["irisCode"] = client?.Str("irisCode"),
                    ["clientName"] = client?.Str("name"),
                    ["employer"] = Employers.View(store, employer),
                    ["name"] = employer.Str("name")
                });
            var (items, total) = request.Page(rows);
            return Results.Json(new JsonObject { ["clientId"] = clientId, ["clientEmployers"] = items, ["totalCount"] = total });
        });

        // The employers the client could take on: those it does not have yet.
        app.MapGet("api/ClientEmployer/FilterCreate/V1", (HttpRequest request) =>
        {
            var clientId = request.Int("clientId");
            var employers = store.Table("Employers")
                .Where(employer => Link(store, clientId, employer.Num("id")) is null && employer.Contains("name", request.Text("searchTerm")))
                .OrderBy(employer => employer.Str("name"), StringComparer.OrdinalIgnoreCase);
            var (items, total) = request.Page(employers, employer => Employers.View(store, employer));
            return Results.Json(new JsonObject { ["clientId"] = clientId, ["employers"] = items, ["totalCount"] = total });
        });

        app.MapPost("api/ClientEmployer/Create/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            var (clientId, employerId) = (posted.Num("clientId"), posted.Num("employerId"));
            if (store.Find("Employers", employerId) is null)
            {
                return Api.Invalid(("EmployerId", "Please select an employer."));
            }
            if (store.Find("Clients", clientId) is null)
            {
                return Api.Invalid(("ClientId", "Please select a client."));
            }
            if (Link(store, clientId, employerId) is not null)
            {
                return Api.Invalid(("EmployerId", "The client already has this employer."));
            }
            store.Add("ClientEmployers", new JsonObject { ["clientId"] = clientId, ["employerId"] = employerId });
            return Results.Ok();
        });

        app.MapPost("api/ClientEmployer/Delete/V1", (HttpRequest request) =>
            Link(store, request.Int("clientId"), request.Int("employerId")) is { } link && store.Remove("ClientEmployers", link.Num("id"))
                ? Results.Ok()
                : Results.NotFound());
    }
}
