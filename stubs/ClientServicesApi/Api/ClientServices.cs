// Stand-in for the Client Services API: the ClientService, Contract, Document, FinancialsFixedFee and FinancialsActualYearEnd endpoints.
using System.Text.Json.Nodes;

namespace ClientServicesApi.Api;

public static class ClientServices
{
    public static void MapClientServices(this WebApplication app, Store store)
    {
        app.MapGet("api/ClientService/ViewAll/ByService/V1", (HttpRequest request) =>
        {
            var rows = store.Where("ClientServices", "serviceId", request.Int("serviceId"))
                .Select(cs => store.Find("Clients", cs["clientId"]) is { } client ? new JsonObject { ["id"] = client.Num("id"), ["name"] = client.Str("name"), ["irisCode"] = client.Str("irisCode"), ["clientStatusId"] = client.Num("clientStatusId"), ["officeId"] = client.Num("officeId"), ["sourceId"] = client.Num("sourceId"), ["otherServiceName"] = cs.Str("serviceOtherName") } : null)
                .OfType<JsonObject>();
            var (items, total) = request.Page(rows);
            return Results.Json(new { clients = items, totalCount = total });
        });
    }
}
