// Stand-in for the Client Services API: the Scheme, Trustee, ClientScheme and SchemeMovement endpoints.
using System.Text.Json.Nodes;

namespace ClientServicesApi.Api;

public static class Schemes
{
    private static readonly string[] CreateFields = ["name", "psrNumber", "schemeTypeId", "compendiaCode", "contractedOut"];
    private static readonly string[] EditFields = [.. CreateFields, "verificationNotes", "dateLastVerified", "primaryMeansOfVerificationId"];

    /// <summary>
    /// A scheme as the app views it; it can be deleted while no client holds it.
    /// </summary>
    public static JsonObject View(Store store, JsonObject scheme)
    {
        var view = scheme.Copy(["id", .. EditFields]);
        view["canBeDeleted"] = !store.Where("ClientSchemes", "schemeId", scheme.Num("id")).Any();
        return view;
    }

    /// <summary>
    /// The rules the app's CreateSchemeValidator and EditSchemeValidator hold the form to.
    /// </summary>
    private static IResult? Invalid(JsonObject posted)
    {
        var failures = new List<(string, string)>();
        if (string.IsNullOrWhiteSpace(posted.Str("name")))
        {
            failures.Add(("Name", "Name is required."));
        }
        if (posted.Num("schemeTypeId") is < 1 or > 6)
        {
            failures.Add(("SchemeTypeId", "Scheme type is required."));
        }
        if (posted.Num("psrNumber") is not 0 and (< 10000000 or > 19999999))
        {
            failures.Add(("PSRNumber", "The PSR number should be 8 digits, and start with a 1."));
        }
        return failures.Count > 0 ? Api.Invalid([.. failures]) : null;
    }

    private static JsonObject Trustee(Store store, JsonObject trustee)
    {
        var contact = store.Find("Contacts", trustee.Num("contactId")) ?? new JsonObject();
        var scheme = store.Find("Schemes", trustee.Num("schemeId")) ?? new JsonObject();
        return new JsonObject
        {
            ["schemeId"] = trustee.Num("schemeId"),
            ["contactId"] = trustee.Num("contactId"),
            ["fullname"] = $"{contact.Str("firstname")} {contact.Str("surname")}",
            ["schemeName"] = scheme.Str("name"),
            ["schemePSRNumber"] = scheme.Num("psrNumber"),
            ["contactFirstname"] = contact.Str("firstname"),
            ["contactSurname"] = contact.Str("surname"),
            ["contactEmail"] = contact.Str("email"),
            ["chairOfBoard"] = trustee.Str("isChairOfBoard") == "true"
        };
    }

    private static JsonObject ClientScheme(Store store, JsonObject link)
    {
        var scheme = store.Find("Schemes", link.Num("schemeId"));
        return new JsonObject
        {
            ["clientId"] = link.Num("clientId"),
            ["schemeId"] = link.Num("schemeId"),
            ["scheme"] = scheme is null ? null : View(store, scheme),
            ["clientName"] = store.Find("Clients", link.Num("clientId"))?.Str("name"),
            ["name"] = scheme?.Str("name")
        };
    }

    private static IEnumerable<JsonObject> ByName(this IEnumerable<JsonObject> rows, string field = "name") =>
        rows.OrderBy(row => row.Str(field), StringComparer.OrdinalIgnoreCase);

    public static void MapSchemes(this WebApplication app, Store store)
    {
        app.MapGet("api/Scheme/ViewAll/V1", (HttpRequest request) =>
        {
            var name = request.Text("searchFilter");
            var schemeTypeId = request.Int("schemeTypeId") ?? 0;
            var schemes = store.Table("Schemes")
                .Where(s => s.Contains("name", name) && (schemeTypeId == 0 || s.Num("schemeTypeId") == schemeTypeId));
            var (items, total) = request.Page(schemes.ByName(), s => View(store, s));
            return Results.Json(new JsonObject
            {
                ["nameFilter"] = name,
                ["schemeTypeIdFilter"] = schemeTypeId,
                ["page"] = request.Int("page") ?? 0,
                ["schemes"] = items,
                ["totalCount"] = total
            });
        });

        app.MapGet("api/Scheme/View/V1/{schemeId:int}", (int schemeId) =>
            store.Find("Schemes", schemeId) is { } scheme ? Results.Json(View(store, scheme)) : Results.NotFound());

        app.MapGet("api/Scheme/Edit/V1/{schemeId:int}", (int schemeId) =>
            store.Find("Schemes", schemeId) is { } scheme ? Results.Json(scheme.Copy(["id", .. EditFields])) : Results.NotFound());

        app.MapPost("api/Scheme/Create/V1", async (HttpContext context) =>
        {
            var posted = await context.Request.Body();
            if (Invalid(posted) is { } invalid)
            {
                return invalid;
            }
            var scheme = store.Add("Schemes", new JsonObject { ["primaryMeansOfVerificationId"] = 0 }.Update(posted, CreateFields));
            store.Audit(context.User(store), "Schemes", scheme, null, CreateFields);
            return Results.Text(scheme.Num("id").ToString());
        });

        app.MapPost("api/Scheme/Edit/V1", async (HttpContext context) =>
        {
            var posted = await context.Request.Body();
            if (store.Find("Schemes", posted.Num("id")) is not { } scheme)
            {
                return Results.NotFound();
            }
            if (Invalid(posted) is { } invalid)
            {
                return invalid;
            }
            var before = scheme.Copy();
            scheme.Update(posted, EditFields);
            store.Audit(context.User(store), "Schemes", scheme, before, CreateFields);
            return Results.Ok();
        });

        app.MapPost("api/Scheme/Delete/V1/{schemeId:int}", (int schemeId) =>
        {
            if (store.Find("Schemes", schemeId) is not { } scheme)
            {
                return Results.NotFound();
            }
            if (View(store, scheme)["canBeDeleted"]!.GetValue<bool>() == false)
            {
                return Results.Conflict();
            }
            store.Remove("Schemes", schemeId);
            foreach (var table in new[] { "Trustees", "EmployerSchemes", "SchemeMovements" })
            {
                store.Table(table).RemoveAll(row => row.Num("schemeId") == schemeId);
            }
            return Results.Ok();
        });

        // The latest member numbers of each compendia code of the scheme.
        app.MapGet("api/SchemeMovement/ViewBySchemeId/V1/{schemeId:int}", (int schemeId) => Results.Json(new JsonObject
        {
            ["schemeId"] = schemeId,
            ["movements"] = Api.Array(store.Where("SchemeMovements", "schemeId", schemeId)
                .GroupBy(m => m.Str("compendiaCode"))
                .Select(code => code.OrderByDescending(m => m.Str("createdOn")).First())
                .ByName("compendiaCode"))
        }));

        app.MapGet("api/Trustee/ViewAll/ByScheme/V1", (HttpRequest request) =>
        {
            var schemeId = request.Int("schemeId");
            var trustees = store.Where("Trustees", "schemeId", schemeId).Select(t => Trustee(store, t)).ByName("fullname");
            var (items, total) = request.Page(trustees);
            return Results.Json(new JsonObject { ["schemeId"] = schemeId, ["page"] = request.Int("page") ?? 0, ["trustees"] = items, ["totalCount"] = total });
        });

        app.MapGet("api/Trustee/ViewAll/ByContact/V1", (HttpRequest request) =>
        {
            var contactId = request.Int("contactId");
            var trustees = store.Where("Trustees", "contactId", contactId).Select(t => Trustee(store, t)).ByName("schemeName");
            var (items, total) = request.Page(trustees);
            return Results.Json(new JsonObject { ["contactId"] = contactId, ["page"] = request.Int("page") ?? 0, ["trustees"] = items, ["totalCount"] = total });
        });

        // The contacts who could become trustees of the scheme: those who are not yet.
        app.MapGet("api/Trustee/FilterCreate/V1", (HttpRequest request) =>
        {
            var schemeId = request.Int("schemeId");
            var search = request.Text("searchTerm");
            var trustees = store.Where("Trustees", "schemeId", schemeId).Select(t => t.Num("contactId")).ToHashSet();
            var contacts = store.Table("Contacts")
                .Where(c => !trustees.Contains(c.Num("id")))
                .Where(c => string.IsNullOrWhiteSpace(search)
                    || $"{c.Str("firstname")} {c.Str("surname")} {c.Str("email")}".Contains(search.Trim(), StringComparison.OrdinalIgnoreCase))
                .OrderBy(c => c.Str("firstname"), StringComparer.OrdinalIgnoreCase).ThenBy(c => c.Str("surname"), StringComparer.OrdinalIgnoreCase);
            var (items, total) = request.Page(contacts);
            return Results.Json(new JsonObject { ["schemeId"] = schemeId, ["page"] = request.Int("page") ?? 0, ["contacts"] = items, ["totalCount"] = total });
        });

        app.MapPost("api/Trustee/Create/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            var (schemeId, contactId) = (posted.Num("schemeId"), posted.Num("contactId"));
            if (store.Find("Schemes", schemeId) is null)
            {
                return Api.Invalid(("SchemeId", "Scheme cannot be empty."));
            }
            if (store.Find("Contacts", contactId) is null)
            {
                return Api.Invalid(("ContactId", "Contact cannot be empty."));
            }
            if (store.Where("Trustees", "schemeId", schemeId).Any(t => t.Num("contactId") == contactId))
            {
                return Api.Invalid(("ContactId", "This contact is already a trustee of this scheme."));
            }
            store.Add("Trustees", new JsonObject { ["schemeId"] = schemeId, ["contactId"] = contactId, ["isChairOfBoard"] = false });
            return Results.Ok();
        });

        app.MapPost("api/Trustee/Delete/V1", (HttpRequest request) =>
            FindTrustee(store, request) is { } trustee && store.Remove("Trustees", trustee.Num("id")) ? Results.Ok() : Results.NotFound());

        app.MapPost("api/Trustee/UpdateChairOfBoard/V1", (HttpRequest request) =>
        {
            if (FindTrustee(store, request) is not { } trustee)
            {
                return Results.NotFound();
            }
            trustee["isChairOfBoard"] = request.Bool("isChecked");
            return Results.Ok();
        });

        app.MapGet("api/ClientScheme/ViewAll/ByClient/V1", (HttpRequest request) =>
        {
            var clientId = request.Int("clientId");
            var links = store.Where("ClientSchemes", "clientId", clientId).Select(l => ClientScheme(store, l)).ByName();
            var (items, total) = request.Page(links);
            return Results.Json(new JsonObject { ["clientId"] = clientId, ["page"] = request.Int("page") ?? 0, ["clientSchemes"] = items, ["totalCount"] = total });
        });

        app.MapGet("api/ClientScheme/ViewAll/ByScheme/V1", (HttpRequest request) =>
        {
            var schemeId = request.Int("schemeId");
            var links = store.Where("ClientSchemes", "schemeId", schemeId).Select(l => ClientScheme(store, l)).ByName("clientName");
            var (items, total) = request.Page(links);
            return Results.Json(new JsonObject { ["schemeId"] = schemeId, ["page"] = request.Int("page") ?? 0, ["clientSchemes"] = items, ["totalCount"] = total });
        });

        // The schemes the client could take on: those it does not hold yet.
        app.MapGet("api/ClientScheme/FilterCreate/V1", (HttpRequest request) =>
        {
            var clientId = request.Int("clientId");
            var held = store.Where("ClientSchemes", "clientId", clientId).Select(l => l.Num("schemeId")).ToHashSet();
            var schemes = store.Table("Schemes").Where(s => !held.Contains(s.Num("id")) && s.Contains("name", request.Text("searchTerm")));
            var (items, total) = request.Page(schemes.ByName(), s => View(store, s));
            return Results.Json(new JsonObject { ["clientId"] = clientId, ["page"] = request.Int("page") ?? 0, ["schemes"] = items, ["totalCount"] = total });
        });

        app.MapPost("api/ClientScheme/Create/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            var (clientId, schemeId) = (posted.Num("clientId"), posted.Num("schemeId"));
            if (store.Find("Schemes", schemeId) is null)
            {
                return Api.Invalid(("SchemeId", "Please select a scheme."));
            }
            if (store.Find("Clients", clientId) is null)
            {
                return Api.Invalid(("ClientId", "Please select a client."));
            }
            if (store.Where("ClientSchemes", "clientId", clientId).Any(l => l.Num("schemeId") == schemeId))
            {
                return Api.Invalid(("SchemeId", "The client already has this scheme."));
            }
            store.Add("ClientSchemes", new JsonObject { ["clientId"] = clientId, ["schemeId"] = schemeId });
            return Results.Ok();
        });

        app.MapPost("api/ClientScheme/Delete/V1", (HttpRequest request) =>
            store.Where("ClientSchemes", "clientId", request.Int("clientId")).FirstOrDefault(l => l.Num("schemeId") == request.Int("schemeId")) is { } link
                && store.Remove("ClientSchemes", link.Num("id"))
                ? Results.Ok()
                : Results.NotFound());
    }

    private static JsonObject? FindTrustee(Store store, HttpRequest request) =>
        store.Where("Trustees", "schemeId", request.Int("schemeId")).FirstOrDefault(t => t.Num("contactId") == request.Int("contactId"));
}
