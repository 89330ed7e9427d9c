// Stand-in for the Client Services API: the Employer, EmployerContact, EmployerScheme, RelatedEmployer and Audit endpoints.
using System.Text.Json.Nodes;

namespace ClientServicesApi.Api;

public static class Employers
{
    private static readonly string[] CreateFields = ["name", "companyNumber", "employerTypeId", "employerTypeOfBusinessId", "companyYearEnd", "sectorId", "subSectorId"];
    private static readonly string[] EditFields = [.. CreateFields, "dateLastVerified", "verificationNotes", "primaryMeansOfVerificationId", "pepIdentified", "uboResidency"];
    private static readonly string[] AuditedFields = ["companyNumber", "subSectorId", "employerTypeId", "employerTypeOfBusinessId", "companyYearEnd"];

    /// <summary>
    /// An employer as ViewEmployer.Response: its row, and whether nothing links to it yet.
    /// </summary>
    public static JsonObject View(Store store, JsonObject employer)
    {
        var view = employer.Copy(["id", .. EditFields]);
        view["canBeDeleted"] = !Linked(store, employer.Num("id"));
        return view;
    }

    private static bool Linked(Store store, int id) =>
        store.Where("EmployerContacts", "employerId", id).Any() || store.Where("EmployerSchemes", "employerId", id).Any()
        || store.Where("RelatedEmployers", "employerId", id).Any() || store.Where("RelatedEmployers", "relatedEmployerId", id).Any()
        || store.Where("ClientEmployers", "employerId", id).Any() || store.Where("Clients", "firmReferrerId", id).Any();

    private static IResult? InvalidEmployer(JsonObject posted)
    {
        var failures = new List<(string, string)>();
        if (string.IsNullOrWhiteSpace(posted.Str("name"))) failures.Add(("Name", "Name cannot be empty."));
        if (posted.Num("employerTypeId") == 0) failures.Add(("EmployerTypeId", "Please select an employer type."));
        if (posted.Num("employerTypeOfBusinessId") == 0) failures.Add(("EmployerTypeOfBusinessId", "Please select an employer type of business."));
        return failures.Count > 0 ? Api.Invalid([.. failures]) : null;
    }

    private static IResult List(string name, (JsonArray Items, int Total) page) =>
        Results.Json(new JsonObject { [name] = page.Items, ["totalCount"] = page.Total });

    private static JsonObject EmployerScheme(Store store, JsonObject employer, JsonObject scheme) => new()
    {
        ["employerId"] = employer.Num("id"),
        ["employer"] = View(store, employer),
        ["schemeId"] = scheme.Num("id"),
        ["scheme"] = scheme.Copy(),
        ["name"] = scheme.Str("name"),
        ["psr"] = scheme["psrNumber"]?.DeepClone()
    };

    private static JsonObject RelatedEmployer(int employerId, JsonObject related) => new()
    {
        ["employerId"] = employerId,
        ["relatedEmployerId"] = related.Num("id"),
        ["relatedEmployerName"] = related.Str("name"),
        ["relatedEmployerCompanyNumber"] = related.Str("companyNumber"),
        ["relatedEmployerSubSectorId"] = related["subSectorId"]?.DeepClone(),
        ["relatedEmployerEmployerTypeId"] = related.Num("employerTypeId"),
        ["name"] = related.Str("name")
    };

    private static JsonObject EmployerContact(int employerId, JsonObject contact) => new()
    {
        ["employerId"] = employerId,
        ["contactId"] = contact.Num("id"),
        ["firstname"] = contact.Str("firstname"),
        ["surname"] = contact.Str("surname"),
        ["email"] = contact.Str("email"),
        ["name"] = $"{contact.Str("firstname")} {contact.Str("surname")}"
    };

    private static IEnumerable<JsonObject> Rows(Store store, string table, IEnumerable<int> ids) =>
        ids.Distinct().Select(id => store.Find(table, id)).OfType<JsonObject>();

    /// <summary>
    /// The schemes a trustee firm's contacts are trustees of.
    /// </summary>
    private static IEnumerable<int> TrusteeSchemeIds(Store store, int employerId) =>
        store.Where("EmployerContacts", "employerId", employerId)
            .SelectMany(link => store.Where("Trustees", "contactId", link.Num("contactId")))
            .Select(trustee => trustee.Num("schemeId")).Distinct();

    /// <summary>
    /// The clients as ViewAllClientEmployers.Response, searched by name or IRIS code and sorted by client name.
    /// </summary>
    private static IResult Clients(HttpRequest request, Store store, JsonObject employer, IEnumerable<int> clientIds)
    {
        var search = request.Text("searchTerm");
        var rows = Rows(store, "Clients", clientIds)
            .Where(client => client.Contains("name", search) || client.Contains("irisCode", search))
            .Select(client => new JsonObject
            {
                ["clientId"] = client.Num("id"),
                ["employerId"] = employer.Num("id"),
                ["irisCode"] = client.Str("irisCode"),
                ["clientName"] = client.Str("name"),
                ["employer"] = View(store, employer)
            })
            .OrderBy(row => row.Str("clientName"), StringComparer.OrdinalIgnoreCase).ToList();
        if (request.Text("sortDirection") == "Descending") rows.Reverse();
        return List("clientEmployers", request.Page(rows));
    }

    public static void MapEmployers(this WebApplication app, Store store)
    {
        // Employer
        app.MapGet("api/Employer/ViewAll/V1", (HttpRequest request) =>
        {
            var name = request.Text("name");
            var sectorId = request.Int("sectorId");
            var employerTypeId = request.Int("employerTypeId");
            var rows = store.Table("Employers")
                .Where(e => e.Contains("name", name))
                .Where(e => sectorId is null or 0 || e.Num("sectorId") == sectorId)
                .Where(e => employerTypeId is null or 0 || e.Num("employerTypeId") == employerTypeId);
            return List("employers", request.Page(rows, e => View(store, e)));
        });

        app.MapGet("api/Employer/View/V1/{id:int}", (int id) =>
            store.Find("Employers", id) is { } employer ? Results.Json(View(store, employer)) : Results.NotFound());

        app.MapGet("api/Employer/Edit/V1/{id:int}", (int id) =>
            store.Find("Employers", id) is { } employer ? Results.Json(employer.Copy(["id", .. EditFields])) : Results.NotFound());

        app.MapPost("api/Employer/Create/V1", async (HttpContext context) =>
        {
            var posted = await context.Request.Body();
            if (InvalidEmployer(posted) is { } invalid) return invalid;

            var employer = new JsonObject().Update(posted, CreateFields);
            employer["primaryMeansOfVerificationId"] = 0;
            employer["pepIdentified"] = false;
            store.Add("Employers", employer);
            store.Audit(context.User(store), "Employers", employer, null, AuditedFields);
            return Results.Json(employer.Num("id"));
        });

        app.MapPost("api/Employer/Edit/V1", async (HttpContext context) =>
        {
            var posted = await context.Request.Body();
            if (store.Find("Employers", posted.Num("id")) is not { } employer) return Results.NotFound();
            if (InvalidEmployer(posted) is { } invalid) return invalid;

            var before = employer.Copy();
            employer.Update(posted, EditFields);
            store.Audit(context.User(store), "Employers", employer, before, AuditedFields);
            return Results.Ok();
        });

        app.MapPost("api/Employer/Delete/V1/{id:int}", (int id) =>
        {
            if (store.Find("Employers", id) is null) return Results.NotFound();
            if (Linked(store, id)) return Results.Conflict();
            store.Remove("Employers", id);
            return Results.Ok();
        });

        app.MapGet("api/Employer/ViewAll/EmployerTrusteeSchemes/V1", (HttpRequest request) =>
        {
            if (store.Find("Employers", request.Int("employerId")) is not { } employer) return Results.NotFound();
            var search = request.Text("searchTerm");
            var rows = Rows(store, "Schemes", TrusteeSchemeIds(store, employer.Num("id")))
                .Where(scheme => scheme.Contains("name", search))
                .Select(scheme => EmployerScheme(store, employer, scheme));
            return List("employerSchemes", request.Page(rows));
        });

        app.MapGet("api/Employer/ViewAll/EmployerTrusteeSchemeClients/V1", (HttpRequest request) =>
        {
            if (store.Find("Employers", request.Int("employerId")) is not { } employer) return Results.NotFound();
            var clientIds = TrusteeSchemeIds(store, employer.Num("id"))
                .SelectMany(schemeId => store.Where("ClientSchemes", "schemeId", schemeId))
                .Select(link => link.Num("clientId"));
            return Clients(request, store, employer, clientIds);
        });

        app.MapGet("api/Employer/ViewAll/EmployerClientsAndEmployerSchemeClients/V1", (HttpRequest request) =>
        {
            if (store.Find("Employers", request.Int("employerId")) is not { } employer) return Results.NotFound();
            var direct = store.Where("ClientEmployers", "employerId", employer.Num("id")).Select(link => link.Num("clientId"));
            var throughSchemes = store.Where("EmployerSchemes", "employerId", employer.Num("id"))
                .SelectMany(link => store.Where("ClientSchemes", "schemeId", link.Num("schemeId")))
                .Select(link => link.Num("clientId"));
            return Clients(request, store, employer, direct.Concat(throughSchemes));
        });

        // EmployerContact
        app.MapGet("api/EmployerContact/ViewAll/ByEmployer/V1", (HttpRequest request) =>
        {
            var employerId = request.Int("employerId") ?? 0;
            var search = request.Text("searchTerm");
            var rows = Rows(store, "Contacts", store.Where("EmployerContacts", "employerId", employerId).Select(link => link.Num("contactId")))
                .Select(contact => EmployerContact(employerId, contact))
                .Where(row => row.Contains("name", search) || row.Contains("email", search));
            return List("employerContacts", request.Page(rows));
        });

        app.MapGet("api/EmployerContact/ViewAll/ByContact/V1", (HttpRequest request) =>
        {
            var employerIds = store.Where("EmployerContacts", "contactId", request.Int("contactId")).Select(link => link.Num("employerId"));
            return List("employers", request.Page(Rows(store, "Employers", employerIds), e => View(store, e)));
        });

        app.MapGet("api/EmployerContact/FilterCreate/V1", (HttpRequest request) =>
        {
            var employerId = request.Int("employerId") ?? 0;
            var search = request.Text("searchTerm");
            var rows = store.Table("Contacts")
                .Where(contact => !store.Where("EmployerContacts", "employerId", employerId).Any(link => link.Num("contactId") == contact.Num("id")))
                .Select(contact => EmployerContact(employerId, contact))
                .Where(row => row.Contains("name", search) || row.Contains("email", search));
            return List("contacts", request.Page(rows));
        });

        app.MapPost("api/EmployerContact/Create/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            int employerId = posted.Num("employerId"), contactId = posted.Num("contactId");
            if (store.Find("Employers", employerId) is null) return Api.Invalid(("EmployerId", "Please select an employer."));
            if (store.Find("Contacts", contactId) is null) return Api.Invalid(("ContactId", "Please select a contact."));
            if (store.Where("EmployerContacts", "employerId", employerId).Any(link => link.Num("contactId") == contactId))
                return Api.Invalid(("ContactId", "This contact is already a contact of the employer."));
            store.Add("EmployerContacts", new JsonObject { ["employerId"] = employerId, ["contactId"] = contactId });
            return Results.Ok();
        });

        app.MapPost("api/EmployerContact/Delete/V1", (HttpRequest request) =>
            store.Table("EmployerContacts").RemoveAll(link => link.Num("employerId") == request.Int("employerId") && link.Num("contactId") == request.Int("contactId")) > 0
                ? Results.Ok() : Results.NotFound());

        // EmployerScheme
        app.MapGet("api/EmployerScheme/ViewAll/ByEmployer/V1", (HttpRequest request) =>
        {
            if (store.Find("Employers", request.Int("employerId")) is not { } employer) return Results.NotFound();
            var search = request.Text("searchTerm");
            var rows = Rows(store, "Schemes", store.Where("EmployerSchemes", "employerId", employer.Num("id")).Select(link => link.Num("schemeId")))
                .Where(scheme => scheme.Contains("name", search))
                .Select(scheme => EmployerScheme(store, employer, scheme));
            return List("employerSchemes", request.Page(rows));
        });

        app.MapGet("api/EmployerScheme/ViewAll/ByScheme/V1", (HttpRequest request) =>
        {
            if (store.Find("Schemes", request.Int("schemeId")) is not { } scheme) return Results.NotFound();
            var rows = Rows(store, "Employers", store.Where("EmployerSchemes", "schemeId", scheme.Num("id")).Select(link => link.Num("employerId")))
                .Select(employer => EmployerScheme(store, employer, scheme));
            return List("employerSchemes", request.Page(rows));
        });

        app.MapGet("api/EmployerScheme/FilterSchemeCreate/V1", (HttpRequest request) =>
        {
            if (store.Find("Schemes", request.Int("schemeId")) is not { } scheme) return Results.NotFound();
            var search = request.Text("searchTerm");
            var linked = store.Where("EmployerSchemes", "schemeId", scheme.Num("id")).Select(link => link.Num("employerId")).ToHashSet();
            var rows = store.Table("Employers")
                .Where(employer => !linked.Contains(employer.Num("id")) && employer.Contains("name", search))
                .Select(employer => EmployerScheme(store, employer, scheme).Update(employer, "name"));
            return List("employers", request.Page(rows));
        });

        app.MapGet("api/EmployerScheme/FilterEmployerCreate/V1", (HttpRequest request) =>
        {
            if (store.Find("Employers", request.Int("employerId")) is not { } employer) return Results.NotFound();
            var search = request.Text("searchTerm");
            var linked = store.Where("EmployerSchemes", "employerId", employer.Num("id")).Select(link => link.Num("schemeId")).ToHashSet();
            var rows = store.Table("Schemes")
                .Where(scheme => !linked.Contains(scheme.Num("id")) && (scheme.Contains("name", search) || scheme.Contains("psrNumber", search)))
                .Select(scheme => EmployerScheme(store, employer, scheme));
            return List("schemes", request.Page(rows));
        });

        app.MapPost("api/EmployerScheme/Create/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            int employerId = posted.Num("employerId"), schemeId = posted.Num("schemeId");
            if (store.Find("Employers", employerId) is null) return Api.Invalid(("EmployerId", "Please select an employer."));
            if (store.Find("Schemes", schemeId) is null) return Api.Invalid(("SchemeId", "Please select a scheme."));
            if (store.Where("EmployerSchemes", "employerId", employerId).Any(link => link.Num("schemeId") == schemeId))
                return Api.Invalid(("SchemeId", "This scheme is already linked to the employer."));
            store.Add("EmployerSchemes", new JsonObject { ["employerId"] = employerId, ["schemeId"] = schemeId });
            return Results.Ok();
        });

        app.MapPost("api/EmployerScheme/Delete/V1", (HttpRequest request) =>
            store.Table("EmployerSchemes").RemoveAll(link => link.Num("employerId") == request.Int("employerId") && link.Num("schemeId") == request.Int("schemeId")) > 0
                ? Results.Ok() : Results.NotFound());

        // RelatedEmployer: the link reads both ways.
        app.MapGet("api/RelatedEmployer/ViewAll/ByEmployer/V1", (HttpRequest request) =>
        {
            var employerId = request.Int("employerId") ?? 0;
            var search = request.Text("searchTerm");
            var relatedIds = store.Where("RelatedEmployers", "employerId", employerId).Select(link => link.Num("relatedEmployerId"))
                .Concat(store.Where("RelatedEmployers", "relatedEmployerId", employerId).Select(link => link.Num("employerId")));
            var rows = Rows(store, "Employers", relatedIds)
                .Where(related => related.Contains("name", search))
                .Select(related => RelatedEmployer(employerId, related));
            return List("relatedEmployers", request.Page(rows));
        });

        app.MapGet("api/RelatedEmployer/FilterCreate/V1", (HttpRequest request) =>
        {
            var employerId = request.Int("employerId") ?? 0;
            var search = request.Text("searchTerm");
            var rows = store.Table("Employers")
                .Where(other => other.Num("id") != employerId && !Related(store, employerId, other.Num("id")) && other.Contains("name", search))
                .Select(other => RelatedEmployer(employerId, other));
            return List("relatedEmployers", request.Page(rows));
        });

        app.MapPost("api/RelatedEmployer/Create/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            int employerId = posted.Num("employerId"), relatedEmployerId = posted.Num("relatedEmployerId");
            if (store.Find("Employers", employerId) is null) return Api.Invalid(("EmployerId", "Please select an employer."));
            if (store.Find("Employers", relatedEmployerId) is null || relatedEmployerId == employerId)
                return Api.Invalid(("RelatedEmployerId", "Please select a related employer."));
            if (Related(store, employerId, relatedEmployerId))
                return Api.Invalid(("RelatedEmployerId", "These employers are already related."));
            store.Add("RelatedEmployers", new JsonObject { ["employerId"] = employerId, ["relatedEmployerId"] = relatedEmployerId });
            return Results.Ok();
        });

        app.MapPost("api/RelatedEmployer/Delete/V1", (HttpRequest request) =>
        {
            int employerId = request.Int("employerId") ?? 0, relatedEmployerId = request.Int("relatedEmployerId") ?? 0;
            return store.Table("RelatedEmployers").RemoveAll(link => IsLink(link, employerId, relatedEmployerId)) > 0 ? Results.Ok() : Results.NotFound();
        });

        // Audit: the past values of one field of one record, newest first.
        app.MapGet("api/Audit/ViewAll/V1", (HttpRequest request) =>
        {
            var rows = store.Table("Audit")
                .Where(log => log.Num("recordId") == request.Int("recordId")
                    && string.Equals(log.Str("table"), request.Text("tableName"), StringComparison.OrdinalIgnoreCase)
                    && string.Equals(log.Str("property"), request.Text("propertyName"), StringComparison.OrdinalIgnoreCase))
                .Reverse();
            return List("logs", request.Page(rows, log =>
            {
                var view = log.Copy();
                view["doer"] = store.Find("Users", log.Str("doerId")) is { } doer ? Users.View(store, doer) : new JsonObject();
                return view;
            }));
        });
    }

    private static bool IsLink(JsonObject link, int a, int b) =>
        (link.Num("employerId") == a && link.Num("relatedEmployerId") == b) || (link.Num("employerId") == b && link.Num("relatedEmployerId") == a);

    private static bool Related(Store store, int a, int b) => store.Table("RelatedEmployers").Any(link => IsLink(link, a, b));
}
