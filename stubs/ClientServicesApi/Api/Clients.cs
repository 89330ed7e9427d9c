// Stand-in for the Client Services API: the Client endpoints.
using System.Text.Json.Nodes;

namespace ClientServicesApi.Api;

public static class Clients
{
    private static readonly string[] Fields = ["irisCode", "name", "clientStatusId", "officeId", "sourceId", "individualReferrerId", "firmReferrerId", "notes"];

    /// <summary>
    /// The tables whose rows belong to a client and go with it.
    /// </summary>
    private static readonly string[] ClientTables = ["ClientTeams", "Conflicts", "ClientSchemes", "ClientEmployers", "ContactLists", "GDPR", "ClientServices", "Contracts", "Documents", "FixedFees", "ActualYearEnds"];

    public static JsonObject View(Store store, JsonObject client, JsonObject? user)
    {
        var view = client.Copy();
        var id = client.Num("id");
        view["individualReferrer"] = Contact(store, client["individualReferrerId"]);
        view["firmReferrer"] = store.Find("Employers", client["firmReferrerId"])?.Copy();
        view["isConflict"] = store.Where("Conflicts", "clientId", id).Any(c => c.Str("userId") == user?.Str("id"));
        view["clientSchemesCount"] = store.Where("ClientSchemes", "clientId", id).Count();
        view["clientEmployersCount"] = store.Where("ClientEmployers", "clientId", id).Count();
        return view;
    }

    private static JsonObject? Contact(Store store, JsonNode? id)
    {
        var contact = store.Find("Contacts", id)?.Copy();
        if (contact is not null)
        {
            contact["contactsEmployers"] = Api.Array(store.Where("EmployerContacts", "contactId", id)
                .Select(link => (JsonNode?)store.Find("Employers", link["employerId"])).Where(e => e is not null));
        }
        return contact;
    }

    /// <summary>
    /// The form's defaults with the contacts and employers a referrer can be chosen from.
    /// </summary>
    private static JsonObject Form(Store store, JsonObject form)
    {
        form["individualReferrers"] = Api.Array(store.Table("Contacts"));
        form["firmReferrers"] = Api.Array(store.Table("Employers"));
        form["individualReferrer"] = store.Find("Contacts", form["individualReferrerId"])?.Copy();
        form["firmReferrer"] = store.Find("Employers", form["firmReferrerId"])?.Copy();
        return form;
    }

    private static IResult? Validate(Store store, JsonObject posted)
    {
        var failures = new List<(string, string)>();
        if (string.IsNullOrWhiteSpace(posted.Str("irisCode")))
        {
            failures.Add(("IrisCode", "Iris code cannot be empty."));
        }
        else if (store.Table("Clients").Any(c => c.Num("id") != posted.Num("id") && string.Equals(c.Str("irisCode"), posted.Str("irisCode")!.Trim(), StringComparison.OrdinalIgnoreCase)))
        {
            failures.Add(("IrisCode", "A client with this Iris code already exists."));
        }
        if (string.IsNullOrWhiteSpace(posted.Str("name")))
        {
            failures.Add(("Name", "Name cannot be empty."));
        }
        return failures.Count > 0 ? Api.Invalid(failures.ToArray()) : null;
    }

    private static IResult List(HttpContext context, Store store, IEnumerable<JsonObject> clients)
    {
        var request = context.Request;
        var user = context.User(store);
        var search = request.Text("searchTerm");
        var rows = clients.Where(c => c.Contains("name", search) || c.Contains("irisCode", search))
            .Where(c => request.Int("clientStatusId") is null or 0 || c.Num("clientStatusId") == request.Int("clientStatusId"))
            .Where(c => request.Int("officeId") is null or 0 || c.Num("officeId") == request.Int("officeId"))
            .Where(c => !request.Bool("showMyClientsOnly")
                || store.Where("ClientTeams", "clientId", c.Num("id")).Any(t => t.Str("userId") == user?.Str("id")));
        var (items, total) = request.Page(rows, c => View(store, c, user));
        return Results.Json(new { clients = items, totalCount = total, page = request.Int("page") ?? 0 });
    }

    public static void MapClients(this WebApplication app, Store store)
    {
        app.MapGet("api/Client/ViewAll/V1", (HttpContext context) => List(context, store, store.Table("Clients")));

        app.MapGet("api/Client/ViewAllReferredByContact/V1", (HttpContext context) =>
            List(context, store, store.Where("Clients", "individualReferrerId", context.Request.Int("contactId"))));

        app.MapGet("api/Client/View/V1/{clientId:int}", (int clientId, HttpContext context) =>
            store.Find("Clients", clientId) is { } client ? Results.Json(View(store, client, context.User(store))) : Results.NotFound());

        app.MapGet("api/Client/Create/V1", () =>
            Results.Json(Form(store, new JsonObject { ["irisCode"] = "", ["name"] = "", ["clientStatusId"] = 0, ["officeId"] = 0, ["sourceId"] = 0 })));

        app.MapPost("api/Client/Create/V1", async (HttpContext context) =>
        {
            var posted = await context.Request.Body();
            if (Validate(store, posted) is { } invalid)
            {
                return invalid;
            }
            var client = store.Add("Clients", new JsonObject().Update(posted, Fields));
            client["isVerified"] = false;
            return Results.Json(client.Num("id"));
        });

        app.MapGet("api/Client/Edit/V1/{clientId:int}", (int clientId) =>
        {
            if (store.Find("Clients", clientId) is not { } client)
            {
                return Results.NotFound();
            }
            var form = Form(store, client.Copy());
            form["canBeVerfified"] = store.Where("ClientEmployers", "clientId", clientId).All(l => store.Find("Employers", l["employerId"])?["dateLastVerified"] is not null)
                && store.Where("ClientSchemes", "clientId", clientId).All(l => store.Find("Schemes", l["schemeId"])?["dateLastVerified"] is not null);
            return Results.Json(form);
        });

        app.MapPost("api/Client/Edit/V1", async (HttpContext context) =>
        {
            var posted = await context.Request.Body();
            if (store.Find("Clients", posted["id"]) is not { } client)
            {
                return Results.NotFound();
            }
            if (Validate(store, posted) is { } invalid)
            {
                return invalid;
            }
            client.Update(posted, [.. Fields, "isVerified"]);
            return Results.Ok();
        });

        app.MapPost("api/Client/Delete/V1/{clientId:int}", (int clientId) =>
        {
            if (!store.Remove("Clients", clientId))
            {
                return Results.NotFound();
            }
            foreach (var table in ClientTables)
            {
                store.Table(table).RemoveAll(row => row.Num("clientId") == clientId);
            }
            return Results.Ok();
        });
    }
}
