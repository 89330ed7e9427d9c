using System.Text.Json.Nodes;
using AngleSharp.Dom;
using ClientServicesApi.Api;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using PELDERIX.ClientServices.Web.Client.Components.Clients.View;
using PELDERIX.Components;

namespace PELDERIX.ClientServices.Tests.ClientSchemeEmployers;

public class ClientSchemeEmployerTests : AppTestContext
{
    private JsonObject Row(string table, params (string Field, JsonNode? Value)[] fields)
    {
        var row = new JsonObject();
        foreach (var (field, value) in fields) row[field] = value;
        return Store.Add(table, row);
    }

    private JsonObject Client() => Row("Clients", ("irisCode", "C001"), ("name", "Northwind Ltd"), ("clientStatusId", 1), ("officeId", 1), ("sourceId", 1));

    private JsonObject Scheme(string name) => Row("Schemes", ("name", name), ("psrNumber", 0), ("schemeTypeId", 1), ("contractedOut", false), ("primaryMeansOfVerificationId", 0));

    private JsonObject Employer(string name) => Row("Employers", ("name", name), ("companyNumber", "0001"), ("employerTypeId", 1), ("employerTypeOfBusinessId", 1));

    private JsonObject Contact(string firstname, string surname) => Row("Contacts", ("firstname", firstname), ("surname", surname), ("email", $"{firstname}@example.org"));

    /// <summary>
    /// Acts in the renderer's turn, so that no render comes between finding an element and using it.
    /// </summary>
    private static void Act(IRenderedComponent<IComponent> within, Action action) => within.InvokeAsync(action).GetAwaiter().GetResult();

    /// <summary>
    /// Clicks the last button of that text: in the last row naming the item if one is given, within the dialog if one is named.
    /// </summary>
    private static void Click(IRenderedComponent<IComponent> within, string text, string? row = null, string? dialog = null) => Act(within, () =>
    {
        IEnumerable<IElement> Find(string selector) => dialog is null ? within.FindAll(selector) : Dialog(within, dialog).QuerySelectorAll(selector);
        var buttons = row is null ? Find("button") : Find("tr").Last(tr => tr.TextContent.Contains(row)).QuerySelectorAll("button");
        buttons.Last(b => b.TextContent.Trim().Equals(text, StringComparison.OrdinalIgnoreCase)).Click();
    });

    private static IElement Dialog(IRenderedComponent<IComponent> dialogs, string title) =>
        dialogs.FindAll(".mud-dialog").Last(d => d.QuerySelector(".mud-dialog-title")!.TextContent.Trim() == title);

    private static IHtmlCollection<IElement> Inputs(IRenderedComponent<IComponent> dialogs) => dialogs.FindAll(".mud-dialog").Last().QuerySelectorAll("input");

    private static IEnumerable<string> Names(IRenderedComponent<IComponent> within, string card) =>
        within.FindAll(".mud-card").Where(c => c.TextContent.Contains(card)).SelectMany(c => c.QuerySelectorAll("td[data-label=Name]")).Select(td => td.TextContent.Trim());

    /// <summary>
    /// The client's page on its Schemes/Employers tab.
    /// </summary>
    private IRenderedComponent<ViewClient> SchemesEmployersTab(JsonObject client)
    {
        var page = Render<ViewClient>(ps => ps.Add(p => p.ClientId, client.Num("id").ToString()));
        page.WaitForAssertion(() => Act(page, () => page.FindAll(".mud-tab").Single(t => t.TextContent.Trim() == "Schemes/Employers").Click()));
        page.WaitForAssertion(() => Assert.Contains("Add scheme", page.Markup, StringComparison.OrdinalIgnoreCase));
        return page;
    }

    [Fact]
    public async Task Existing_schemes_are_added_to_the_client_and_removed()
    {
        await SignInAsync("edit.own@company.example");
        var client = Client();
        Scheme("Acme Pension"); Scheme("Beta Trust"); Scheme("Gamma Hybrid");
        var dialogs = Render<MudDialogProvider>();
        var page = SchemesEmployersTab(client);
        page.WaitForAssertion(() => Assert.Contains("No related schemes or employers", page.Markup));

        Click(page, "Add scheme");
        dialogs.WaitForAssertion(() => Click(dialogs, "Add", "Acme Pension"));
        dialogs.WaitForAssertion(() => Assert.DoesNotContain("Acme Pension", dialogs.Markup));
        dialogs.WaitForAssertion(() => Click(dialogs, "Add", "Beta Trust"));
        page.WaitForAssertion(() => Assert.Equal(["Acme Pension", "Beta Trust"], Names(page, "the schemes")));

        Click(page, "Remove", "Acme Pension");
        dialogs.WaitForAssertion(() => Click(dialogs, "Yes"));
        page.WaitForAssertion(() => Assert.Equal(["Beta Trust"], Names(page, "the schemes")));
        Click(page, "Add scheme");
        dialogs.WaitForAssertion(() => Click(dialogs, "Add", "Gamma Hybrid"));

        page.WaitForAssertion(() => Assert.Equal(["Beta Trust", "Gamma Hybrid"], Names(page, "the schemes")));
        Assert.Equal(2, Store.Where("ClientSchemes", "clientId", client.Num("id")).Count());
    }

    [Fact]
    public async Task A_new_scheme_is_created_and_linked_in_one_go()
    {
        await SignInAsync("edit.own@company.example");
        var client = Client();
        var dialogs = Render<MudDialogProvider>();
        var page = SchemesEmployersTab(client);

        Click(page, "Add scheme");
        dialogs.WaitForAssertion(() => Act(dialogs, () => dialogs.FindAll(".mud-tab").Single(t => t.TextContent.Trim() == "New Scheme").Click()));
        dialogs.WaitForAssertion(() => Act(dialogs, () => dialogs.FindAll("input")[0].Change("Delta Master Trust")));
        dialogs.FindAll("input")[1].Change("19999999");
        Click(dialogs, "Create & add");

        page.WaitForAssertion(() => Assert.Equal(["Delta Master Trust"], Names(page, "the schemes")));
        var scheme = Assert.Single(Store.Table("Schemes"));
        Assert.Equal(19999999, scheme.Num("psrNumber"));
        Assert.Equal(scheme.Num("id"), Assert.Single(Store.Table("ClientSchemes")).Num("schemeId"));
        Assert.Empty(dialogs.FindAll(".mud-dialog"));
    }

    [Fact]
    public async Task A_new_client_scheme_needs_a_name_and_a_PSR_number()
    {
        await SignInAsync("edit.own@company.example");
        var client = Client();
        var dialogs = Render<MudDialogProvider>();
        var page = SchemesEmployersTab(client);

        Click(page, "Add scheme");
        dialogs.WaitForAssertion(() => Act(dialogs, () => dialogs.FindAll(".mud-tab").Single(t => t.TextContent.Trim() == "New Scheme").Click()));
        dialogs.WaitForAssertion(() => Click(dialogs, "Create & add"));

        dialogs.WaitForAssertion(() => Assert.Contains("PSR number is required.", dialogs.Markup));
        Assert.Contains("Name is required.", dialogs.Markup);
        Assert.Empty(Store.Table("Schemes"));
    }

    /// <summary>
    /// The tab with the client holding the scheme, and the scheme's dialog of that name open.
    /// </summary>
    private (IRenderedComponent<MudDialogProvider> Dialogs, JsonObject Client, JsonObject Scheme) SchemeDialog(string button)
    {
        var client = Client();
        var scheme = Scheme("Acme Pension");
        Row("ClientSchemes", ("clientId", client.Num("id")), ("schemeId", scheme.Num("id")));
        var dialogs = Render<MudDialogProvider>();
        var tab = Render<ClientSchemeEmployerTab>(ps => ps.Add(p => p.ClientId, client.Num("id")));
        tab.WaitForAssertion(() => Click(tab, button, "Acme Pension"));
        dialogs.WaitForAssertion(() => Assert.Contains("No records have been found", dialogs.Markup));
        return (dialogs, client, scheme);
    }

    /// <summary>
    /// Ann added through the Trustees dialog as a trustee and to the client's Board list (the client also has Invoices),
    /// and, if asked, put in Invoices too, then removed as a trustee, which goes on to ask which of her contact lists to leave.
    /// </summary>
    private async Task<(IRenderedComponent<MudDialogProvider> Dialogs, JsonObject Scheme, JsonObject Board)> TrusteeRemovedAsync(bool alsoInInvoices)
    {
        await SignInAsync("edit.own@company.example");
        var (dialogs, client, scheme) = SchemeDialog("Trustees");
        var ann = Contact("Ann", "Archer");
        Contact("Bob", "Baker");
        var board = Row("ContactLists", ("clientId", client.Num("id")), ("name", "Board"));
        var invoices = Row("ContactLists", ("clientId", client.Num("id")), ("name", "Invoices"));

        Click(dialogs, "Add");
        dialogs.WaitForAssertion(() => Click(dialogs, "Add", "Ann"));
        dialogs.WaitForAssertion(() => Click(dialogs, "Add", "Board"));
        dialogs.WaitForAssertion(() => Assert.Equal(board.Num("id"), Assert.Single(Store.Table("ContactListMembers")).Num("contactListId")));
        dialogs.WaitForAssertion(() => Assert.Contains("Ann Archer", Dialog(dialogs, "Trustees").TextContent));
        if (alsoInInvoices) Row("ContactListMembers", ("contactListId", invoices.Num("id")), ("contactId", ann.Num("id")), ("emailRecipientTypeId", 1));

        Click(dialogs, "Remove", "Ann Archer");
        dialogs.WaitForAssertion(() => Click(dialogs, "Yes"));
        return (dialogs, scheme, board);
    }

    private static IElement ListBox(IRenderedComponent<MudDialogProvider> dialogs, string list) =>
        dialogs.FindAll("tr").Last(tr => tr.TextContent.Contains(list)).QuerySelector("input[type=checkbox]")!;

    [Fact]
    public async Task A_trustee_is_added_to_a_contact_list_and_then_removed_from_it()
    {
        var (dialogs, scheme, _) = await TrusteeRemovedAsync(alsoInInvoices: false);

        dialogs.WaitForAssertion(() => Assert.Contains("Remove trustee from contact lists?", dialogs.Markup));
        dialogs.WaitForAssertion(() => Act(dialogs, () => ListBox(dialogs, "Board").Change(true)));
        dialogs.WaitForAssertion(() => Click(dialogs, "Delete"));
        dialogs.WaitForAssertion(() => Click(dialogs, "Yes"));

        dialogs.WaitForAssertion(() => Assert.Empty(Store.Table("ContactListMembers")));
        Assert.Empty(Store.Where("Trustees", "schemeId", scheme.Num("id")));
    }

    [Fact]
    public async Task A_list_unticked_after_select_all_keeps_the_trustee()
    {
        var (dialogs, _, board) = await TrusteeRemovedAsync(alsoInInvoices: true);

        dialogs.WaitForAssertion(() => Act(dialogs, () => ListBox(dialogs, "Board").Change(true)));
        Act(dialogs, () => dialogs.FindAll("th input[type=checkbox]").Last().Change(true));
        Act(dialogs, () => ListBox(dialogs, "Board").Change(false));
        Click(dialogs, "Delete");
        dialogs.WaitForAssertion(() => Click(dialogs, "Yes"));

        dialogs.WaitForAssertion(() => Assert.Equal(board.Num("id"), Assert.Single(Store.Table("ContactListMembers")).Num("contactListId")));
    }

    [Fact]
    public async Task A_new_contact_made_trustee_shows_in_the_trustees()
    {
        await SignInAsync("edit.own@company.example");
        var (dialogs, _, scheme) = SchemeDialog("Trustees");

        Click(dialogs, "Add");
        dialogs.WaitForAssertion(() => Act(dialogs, () => dialogs.FindAll(".mud-tab").Single(t => t.TextContent.Trim() == "New contact").Click()));
        dialogs.WaitForAssertion(() => Act(dialogs, () => Inputs(dialogs)[0].Change("Dan")));
        Inputs(dialogs)[1].Change("Dunn");
        Inputs(dialogs)[2].Change("dan@example.org");
        Inputs(dialogs)[3].Change("0700");
        Click(dialogs, "Create");

        dialogs.WaitForAssertion(() => Assert.Contains("Dan Dunn", dialogs.Markup));
        Assert.Equal(scheme.Num("id"), Assert.Single(Store.Table("Trustees")).Num("schemeId"));
    }

    [Fact]
    public async Task An_existing_employer_is_linked_to_the_client_scheme()
    {
        await SignInAsync("edit.own@company.example");
        var (dialogs, _, scheme) = SchemeDialog("Employers");
        Employer("Alpha Ltd"); var bravo = Employer("Bravo plc");

        Click(dialogs, "Add");
        dialogs.WaitForAssertion(() => Click(dialogs, "Add", "Bravo plc"));
        dialogs.WaitForAssertion(() => Assert.Contains("Bravo plc", Dialog(dialogs, "Employers").TextContent));

        dialogs.WaitForAssertion(() => Assert.DoesNotContain("Bravo plc", Dialog(dialogs, "Add employer scheme").TextContent));
        var link = Assert.Single(Store.Table("EmployerSchemes"));
        Assert.Equal((bravo.Num("id"), scheme.Num("id")), (link.Num("employerId"), link.Num("schemeId")));
    }

    [Fact]
    public async Task A_new_employer_is_created_for_the_client_scheme()
    {
        await SignInAsync("edit.own@company.example");
        var (dialogs, _, scheme) = SchemeDialog("Employers");

        Click(dialogs, "Add");
        dialogs.WaitForAssertion(() => Act(dialogs, () => dialogs.FindAll(".mud-tab").Single(t => t.TextContent.Trim() == "New employer").Click()));
        dialogs.WaitForAssertion(() => Act(dialogs, () => Inputs(dialogs)[0].Change("Echo Holdings")));
        foreach (var label in new[] { "Employer type", "Employer type of business" })
        {
            var select = dialogs.FindComponents<FASelect<int>>().Last(s => s.Instance.Label == label);
            await select.InvokeAsync(() => select.Instance.ValueChanged.InvokeAsync(1));
        }
        Click(dialogs, "Create");

        dialogs.WaitForAssertion(() => Assert.Contains("Echo Holdings", dialogs.FindAll("td[data-label=Name]").Select(td => td.TextContent.Trim())));
        Assert.Equal(scheme.Num("id"), Assert.Single(Store.Table("EmployerSchemes")).Num("schemeId"));
    }

    [Fact]
    public async Task A_client_employer_is_added_and_a_related_employer_linked()
    {
        await SignInAsync("edit.own@company.example");
        var client = Client();
        var alpha = Employer("Alpha Ltd"); var bravo = Employer("Bravo plc");
        var dialogs = Render<MudDialogProvider>();
        var page = SchemesEmployersTab(client);

        Click(page, "Add employer");
        dialogs.WaitForAssertion(() => Click(dialogs, "Add", "Alpha Ltd"));
        page.WaitForAssertion(() => Assert.Equal(["Alpha Ltd"], Names(page, "the employers")));

        Click(page, "Employers", "Alpha Ltd");
        dialogs.WaitForAssertion(() => Click(dialogs, "Add", dialog: "Related employers"));
        dialogs.WaitForAssertion(() => Click(dialogs, "Add", "Bravo plc", "Create related employer"));

        dialogs.WaitForAssertion(() => Assert.Contains("Bravo plc", Dialog(dialogs, "Related employers").TextContent));
        Assert.Equal(alpha.Num("id"), Assert.Single(Store.Table("ClientEmployers")).Num("employerId"));
        var related = Assert.Single(Store.Table("RelatedEmployers"));
        Assert.Equal((alpha.Num("id"), bravo.Num("id")), (related.Num("employerId"), related.Num("relatedEmployerId")));
    }

    [Fact]
    public async Task A_new_employer_is_created_and_added_to_the_client()
    {
        await SignInAsync("edit.own@company.example");
        var client = Client();
        var dialogs = Render<MudDialogProvider>();
        var page = SchemesEmployersTab(client);

        Click(page, "Add employer");
        dialogs.WaitForAssertion(() => Act(dialogs, () => dialogs.FindAll(".mud-tab").Single(t => t.TextContent.Trim() == "New Employer").Click()));
        dialogs.WaitForAssertion(() => Act(dialogs, () => dialogs.FindAll("input")[0].Change("Foxtrot Ltd")));
        foreach (var label in new[] { "Employer type", "Employer type of business" })
        {
            var select = dialogs.FindComponents<FASelect<int>>().Last(s => s.Instance.Label == label);
            await select.InvokeAsync(() => select.Instance.ValueChanged.InvokeAsync(2));
        }
        Click(dialogs, "Create");

        page.WaitForAssertion(() => Assert.Equal(["Foxtrot Ltd"], Names(page, "the employers")));
        Assert.Equal(client.Num("id"), Assert.Single(Store.Table("ClientEmployers")).Num("clientId"));
    }

    [Fact]
    public async Task The_client_employers_are_searched_with_an_ampersand_and_one_is_removed()
    {
        await SignInAsync("edit.own@company.example");
        var client = Client();
        foreach (var name in new[] { "Bravo plc", "Charlie & Sons" })
            Row("ClientEmployers", ("clientId", client.Num("id")), ("employerId", Employer(name).Num("id")));
        var dialogs = Render<MudDialogProvider>();
        var tab = Render<ClientSchemeEmployerTab>(ps => ps.Add(p => p.ClientId, client.Num("id")));
        tab.WaitForAssertion(() => Assert.Equal(["Bravo plc", "Charlie & Sons"], Names(tab, "the employers")));

        tab.FindAll(".mud-card").Single(c => c.TextContent.Contains("the employers")).QuerySelector("input")!.Change("& Sons");
        tab.WaitForAssertion(() => Assert.Equal(["Charlie & Sons"], Names(tab, "the employers")));
        Click(tab, "Remove", "Charlie & Sons");
        dialogs.WaitForAssertion(() => Click(dialogs, "Yes"));

        tab.WaitForAssertion(() => Assert.Single(Store.Table("ClientEmployers")));
        tab.WaitForAssertion(() => Assert.Contains("No records have been found", tab.Markup));
        Assert.Equal("Bravo plc", Store.Find("Employers", Assert.Single(Store.Table("ClientEmployers")).Num("employerId"))!.Str("name"));
    }
}
