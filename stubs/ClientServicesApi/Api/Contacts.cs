// Stand-in for the Client Services API: the Contact, ContactList and ContactListMember endpoints.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace ClientServicesApi.Api;

public static class Contacts
{
    private static readonly string[] Fields =
    [
        "firstname", "surname", "email", "mobile", "otherPhone", "address1", "address2", "address3", "postcode",
        "additionalNotes", "inviteToClientConference", "inviteToSocialEvents"
    ];

    private static readonly string[] ListFields = ["clientId", "name", "isInvoiceChaseContactList", "isInvoiceSendContactList"];

    /// <summary>
    /// A contact as the app shows it, with the "name" its tables sort by.
    /// </summary>
    public static JsonObject View(JsonObject contact)
    {
        var view = contact.Copy(["id", .. Fields]);
        view["name"] = $"{contact.Str("firstname")} {contact.Str("surname")}";
        return view;
    }

    /// <summary>
    /// A contact that refers a client or is a trustee stays.
    /// </summary>
    private static bool CanBeDeleted(Store store, int id) =>
        !store.Where("Clients", "individualReferrerId", id).Any() && !store.Where("Trustees", "contactId", id).Any();

    private static IResult? Invalid(JsonObject posted)
    {
        var failures = new List<(string, string)>();
        if (string.IsNullOrWhiteSpace(posted.Str("firstname"))) failures.Add(("Firstname", "Please enter a firstname"));
        if (string.IsNullOrWhiteSpace(posted.Str("surname"))) failures.Add(("Surname", "Please enter a surname"));
        if (string.IsNullOrWhiteSpace(posted.Str("email"))) failures.Add(("Email", "Please enter an email"));
        else if (!Regex.IsMatch(posted.Str("email")!, @"^[^@\s]+@[^@\s]+$")) failures.Add(("Email", "This email is not valid."));
        return failures.Count > 0 ? Api.Invalid([.. failures]) : null;
    }

    private static bool Matches(JsonObject contact, string? text) =>
        contact.Contains("name", text) || contact.Contains("email", text);

    private static JsonObject ListView(Store store, JsonObject list, JsonObject? member = null)
    {
        var view = list.Copy(["id", .. ListFields]);
        var client = store.Find("Clients", list.Num("clientId"));
        view["clientName"] = client?.Str("name");
        view["clientIrisCode"] = client?.Str("irisCode");
        view["contactEmailRecipientTypeId"] = member?.Num("emailRecipientTypeId") ?? 1;
        view["contactListMemberId"] = member?.Num("id");
        return view;
    }

    private static JsonObject? Member(Store store, JsonObject list, int contactId) =>
        store.Where("ContactListMembers", "contactListId", list.Num("id")).FirstOrDefault(m => m.Num("contactId") == contactId);

    private static IEnumerable<JsonObject> ListsOf(Store store, IEnumerable<int> clientIds) =>
        store.Table("ContactLists").Where(list => clientIds.Contains(list.Num("clientId")));

    private static IEnumerable<int> Ids(Store store, string table, string field, object? value, string idField) =>
        store.Where(table, field, value).Select(row => row.Num(idField));

    private static IResult Lists(HttpRequest request, IEnumerable<JsonObject> lists)
    {
        var (items, total) = request.Page(lists.Where(list => list.Contains("name", request.Text("name"))));
        return Results.Json(new { contactLists = items, totalCount = total, page = request.Int("page") ?? 0 });
    }

    private static IResult ListsToJoin(Store store, HttpRequest request, IEnumerable<int> clientIds)
    {
        var contactId = request.Int("contactId") ?? 0;
        return Lists(request, ListsOf(store, clientIds).Where(list => Member(store, list, contactId) is null).Select(list => ListView(store, list)));
    }

    private static IResult? InvalidList(JsonObject posted) =>
        string.IsNullOrWhiteSpace(posted.Str("name")) ? Api.Invalid(("Name", "Name is required.")) : null;

    private static JsonObject MemberView(Store store, JsonObject member)
    {
        var view = member.Copy("id", "contactListId", "contactId", "emailRecipientTypeId");
        view["contact"] = store.Find("Contacts", member.Num("contactId")) is { } contact ? View(contact) : null;
        return view;
    }

    public static void MapContacts(this WebApplication app, Store store)
    {
        // Contact
        app.MapGet("api/Contact/ViewAll/V1", (HttpRequest request) =>
        {
            var (items, total) = request.Page(store.Table("Contacts").Select(View).Where(c => Matches(c, request.Text("searchFilter"))));
            return Results.Json(new { contacts = items, totalCount = total, page = request.Int("page") ?? 0, searchFilter = request.Text("searchFilter") });
        });

        app.MapGet("api/Contact/View/V1/{id:int}", (int id) =>
        {
            if (store.Find("Contacts", id) is not { } contact) return Results.NotFound();
            var view = View(contact);
            view["canBeDeleted"] = CanBeDeleted(store, id);
            view["contactsEmployers"] = Api.Array(Ids(store, "EmployerContacts", "contactId", id, "employerId").Select(e => (JsonNode?)store.Find("Employers", e)).OfType<JsonObject>());
            return Results.Json(view);
        });

        app.MapPost("api/Contact/Create/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            if (Invalid(posted) is { } invalid) return invalid;
            var contact = store.Add("Contacts", new JsonObject().Update(posted, Fields));
            return Results.Text(contact.Num("id").ToString());
        });

        app.MapGet("api/Contact/Edit/V1/{id:int}", (int id) =>
            store.Find("Contacts", id) is { } contact ? Results.Json(contact.Copy(["id", .. Fields])) : Results.NotFound());

        app.MapPost("api/Contact/Edit/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            if (store.Find("Contacts", posted.Num("id")) is not { } contact) return Results.NotFound();
            if (Invalid(posted) is { } invalid) return invalid;
            contact.Update(posted, Fields);
            return Results.Ok();
        });

        app.MapPost("api/Contact/Delete/V1/{id:int}", (int id) =>
        {
            if (store.Find("Contacts", id) is null) return Results.NotFound();
            if (!CanBeDeleted(store, id)) return Results.Conflict();
            store.Table("EmployerContacts").RemoveAll(row => row.Num("contactId") == id);
            store.Table("ContactListMembers").RemoveAll(row => row.Num("contactId") == id);
            store.Remove("Contacts", id);
            return Results.Ok();
        });

        // Contacts who can join a list: all, or only those related to the list's client (its referrer, its firm
        // referrer's and its employers' contacts, its schemes' trustees).
        app.MapGet("api/Contact/ViewAllNotInContactList/V1", (HttpRequest request) =>
        {
            var list = store.Find("ContactLists", request.Int("contactListId"));
            var client = store.Find("Clients", list?.Num("clientId"));
            var clientId = client?.Num("id") ?? 0;
            var employers = Ids(store, "ClientEmployers", "clientId", clientId, "employerId").Append(client?.Num("firmReferrerId") ?? 0);
            var related = employers.SelectMany(e => Ids(store, "EmployerContacts", "employerId", e, "contactId"))
                .Concat(Ids(store, "ClientSchemes", "clientId", clientId, "schemeId").SelectMany(s => Ids(store, "Trustees", "schemeId", s, "contactId")))
                .Append(client?.Num("individualReferrerId") ?? 0)
                .ToHashSet();
            var contacts = store.Table("Contacts")
                .Where(c => list is null || Member(store, list, c.Num("id")) is null)
                .Where(c => !request.Bool("onlyShowRelated") || related.Contains(c.Num("id")))
                .Select(View)
                .Where(c => Matches(c, request.Text("searchTerm")));
            var (items, total) = request.Page(contacts);
            return Results.Json(new { contacts = items, totalCount = total, page = request.Int("page") ?? 0 });
        });

        // ContactList
        app.MapGet("api/ContactList/ViewAllByClient/V1", (HttpRequest request) =>
            Lists(request, ListsOf(store, [request.Int("clientId") ?? 0]).Select(list => ListView(store, list))));

        app.MapGet("api/ContactList/ViewAllByClientWithoutContact/V1", (HttpRequest request) =>
            ListsToJoin(store, request, [request.Int("clientId") ?? 0]));

        app.MapGet("api/ContactList/ViewAll/ByContact/V1", (HttpRequest request) =>
        {
            var contactId = request.Int("contactId") ?? 0;
            return Lists(request, store.Table("ContactLists")
                .Select(list => (list, member: Member(store, list, contactId)))
                .Where(pair => pair.member is not null)
                .Select(pair => ListView(store, pair.list, pair.member)));
        });

        // The lists of the employer's clients, direct or through the employer's schemes.
        app.MapGet("api/ContactList/ViewAllByEmployer/V1", (HttpRequest request) =>
        {
            var employerId = request.Int("employerId");
            var clients = Ids(store, "ClientEmployers", "employerId", employerId, "clientId")
                .Concat(Ids(store, "EmployerSchemes", "employerId", employerId, "schemeId").SelectMany(s => Ids(store, "ClientSchemes", "schemeId", s, "clientId")));
            return ListsToJoin(store, request, clients.Distinct());
        });

        app.MapGet("api/ContactList/ViewAllByScheme/V1", (HttpRequest request) =>
            ListsToJoin(store, request, Ids(store, "ClientSchemes", "schemeId", request.Int("schemeId"), "clientId").Distinct()));

        app.MapGet("api/ContactList/ViewAllForTrustee/V1", (HttpRequest request) =>
        {
            var contactId = request.Int("contactId") ?? 0;
            return Lists(request, ListsOf(store, Ids(store, "ClientSchemes", "schemeId", request.Int("schemeId"), "clientId"))
                .Select(list => (list, member: Member(store, list, contactId)))
                .Where(pair => pair.member is not null)
                .Select(pair => ListView(store, pair.list, pair.member)));
        });

        app.MapGet("api/ContactList/ViewAllContactListsContactNotIn/V1", (HttpRequest request) =>
            ListsToJoin(store, request, store.Table("ContactLists").Select(list => list.Num("clientId")).Distinct()));

        app.MapPost("api/ContactList/Create/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            if (store.Find("Clients", posted.Num("clientId")) is null) return Api.Invalid(("Name", "The client no longer exists."));
            if (InvalidList(posted) is { } invalid) return invalid;
            return Results.Text(store.Add("ContactLists", new JsonObject().Update(posted, ListFields)).Num("id").ToString());
        });

        app.MapGet("api/ContactList/Edit/V1/{id:int}", (int id) =>
            store.Find("ContactLists", id) is { } list ? Results.Json(list.Copy(["id", .. ListFields])) : Results.NotFound());

        app.MapPost("api/ContactList/Edit/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            if (store.Find("ContactLists", posted.Num("id")) is not { } list) return Results.NotFound();
            if (InvalidList(posted) is { } invalid) return invalid;
            list.Update(posted, "name", "isInvoiceChaseContactList", "isInvoiceSendContactList");
            return Results.Ok();
        });

        // A list a client service or the client's GDPR record names stays.
        app.MapPost("api/ContactList/Delete/V1/{id:int}", (int id) =>
        {
            if (store.Find("ContactLists", id) is null) return Results.NotFound();
            if (store.Where("ClientServices", "contactListId", id).Any()
                || store.Where("GDPR", "subProcessorContactListId", id).Any()
                || store.Where("GDPR", "breachNotificationContactListId", id).Any())
            {
                return Results.Conflict();
            }
            store.Table("ContactListMembers").RemoveAll(member => member.Num("contactListId") == id);
            store.Remove("ContactLists", id);
            return Results.Ok();
        });

        // ContactListMember
        app.MapGet("api/ContactListMember/ViewAllByContactList/V1", (HttpRequest request) =>
        {
            var members = store.Where("ContactListMembers", "contactListId", request.Int("contactListId"))
                .Select(member => MemberView(store, member))
                .Where(member => member["contact"] is JsonObject contact && Matches(contact, request.Text("name")))
                .ToList();
            var (items, total) = request.Bool("returnAll") ? (Api.Array(members), members.Count) : request.Page(members);
            return Results.Json(new { contactListMembers = items, totalCount = total, page = request.Int("page") ?? 0 });
        });

        app.MapPost("api/ContactListMember/Create/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            if (store.Find("ContactLists", posted.Num("contactListId")) is not { } list) return Api.Invalid(("ContactListId", "Please select a contact list."));
            if (store.Find("Contacts", posted.Num("contactId")) is null) return Api.Invalid(("ContactId", "Contact is required."));
            if (posted.Num("emailRecipientTypeId") is < 1 or > 3) return Api.Invalid(("EmailRecipientTypeId", "Please select a email recipient type."));
            if (Member(store, list, posted.Num("contactId")) is not null) return Api.Invalid(("ContactId", "This contact is already in the contact list."));
            store.Add("ContactListMembers", new JsonObject().Update(posted, "contactListId", "contactId", "emailRecipientTypeId"));
            return Results.Ok();
        });

        app.MapPost("api/ContactListMember/Edit/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            if (store.Find("ContactListMembers", posted.Num("id")) is not { } member) return Results.NotFound();
            if (posted.Num("emailRecipientTypeId") is < 1 or > 3) return Api.Invalid(("EmailRecipientTypeId", "Please select a email recipient type."));
            member.Update(posted, "emailRecipientTypeId");
            return Results.Ok();
        });

        app.MapPost("api/ContactListMember/Delete/V1/{id:int}", (int id) =>
            store.Remove("ContactListMembers", id) ? Results.Ok() : Results.NotFound());

        app.MapPost("api/ContactListMember/DeleteAll/V1", (HttpRequest request) =>
        {
            var listIds = (request.Text("contactListIdsAsString") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
            var removed = store.Table("ContactListMembers").RemoveAll(member =>
                member.Num("contactId") == request.Int("contactId") && listIds.Contains(member.Num("contactListId").ToString()));
            return removed > 0 ? Results.Ok() : Results.NotFound();
        });
    }
}
