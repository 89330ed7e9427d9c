/*
 * bUnit tests of the scheme pages and tabs: listing and filtering, creating with PSR number
 * validation, editing with an audit entry, verification, deletion rules, trustees, linking to
 * clients and member figures. Rows are seeded straight into the test context's store through the
 * Scheme and Row helpers, and components are rendered with the seeded id. Results are checked in
 * the markup, in the store rows, or in the navigation URI. Components that open dialogs need a
 * MudDialogProvider rendered in the same context, and where a save navigates, the test renders the
 * destination page itself.
 */
using System.Text.Json.Nodes;
using AngleSharp.Dom;
using ClientServicesApi.Api;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes.Create;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.Clients;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.SchemeVerification.View;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.Trustees.View;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.View;
using PELDERIX.Components;
using SchemeMovementTab = PELDERIX.ClientServices.Web.Client.Components.Schemes.SchemeMovement.SchemeMovement;
using SchemesPage = PELDERIX.ClientServices.Web.Client.Pages.Schemes;

namespace PELDERIX.ClientServices.Tests.Schemes;

public class SchemeTests : AppTestContext
{
    /// <summary>
    /// Lookup ids used as form choices and seed values. DcTrust and FcaRegister share the value 4
    /// but belong to different lists: scheme types and means of verification.
    /// </summary>
    private const int DbSingle = 1, Hybrid = 3, DcTrust = 4, FcaRegister = 4;

    /// <summary>
    /// Seeds a scheme with defaults the tests rely on: DbSingle type, PSR number 0, an empty
    /// compendia code, and primary means of verification 0, which the verification tab shows as not
    /// verified.
    /// </summary>
    private JsonObject Scheme(string name, int typeId = DbSingle, int psrNumber = 0) => Store.Add("Schemes", new JsonObject
    {
        ["name"] = name, ["psrNumber"] = psrNumber, ["schemeTypeId"] = typeId, ["compendiaCode"] = "", ["contractedOut"] = false,
        ["primaryMeansOfVerificationId"] = 0
    });

    /// <summary>
    /// Builds a row from field/value pairs in the given order, so a repeated field keeps its last
    /// value. It adds the row to the store and returns what the store gives back, whose id the
    /// tests read.
    /// </summary>
    private JsonObject Row(string table, params (string Field, JsonNode? Value)[] fields)
    {
        var row = new JsonObject();
        foreach (var (field, value) in fields) row[field] = value;
        return Store.Add(table, row);
    }

    private static IEnumerable<string> Names(IRenderedComponent<IComponent> page) =>
        page.FindAll("td[data-label=Name]").Select(td => td.TextContent.Trim());

    /// <summary>
    /// The page takes the scheme id as a string parameter, so the numeric id is converted.
    /// </summary>
    private IRenderedComponent<ViewSchemePage> ViewPage(JsonObject scheme) =>
        Render<ViewSchemePage>(ps => ps.Add(p => p.SchemeId, scheme.Num("id").ToString()));

    /// <summary>
    /// The current URI of the context's NavigationManager, used to check where a create or delete
    /// navigated.
    /// </summary>
    private string Uri => Services.GetRequiredService<NavigationManager>().Uri;

    [Fact]
    public async Task The_list_searches_by_name_and_filters_by_scheme_type()
    {
        await SignInAsync("view.own@company.example");
        Scheme("Acme Pension Scheme");
        Scheme("Beta DC Trust", DcTrust);
        Scheme("Gamma Hybrid", Hybrid);

        var page = Render<SchemesPage>();
        // The three seeded schemes list in name order. Searching "beta" finds "Beta DC Trust", so
        // the search ignores case. Clearing the box brings all three back before the type filter
        // is applied.
        page.WaitForAssertion(() => Assert.Equal(["Acme Pension Scheme", "Beta DC Trust", "Gamma Hybrid"], Names(page)));
        page.Find(".mud-card input").Change("beta");
        page.WaitForAssertion(() => Assert.Equal(["Beta DC Trust"], Names(page)));
        page.Find(".mud-card input").Change("");
        page.WaitForAssertion(() => Assert.Equal(3, Names(page).Count()));
        await Choose(page, "Scheme type", Hybrid);

        page.WaitForAssertion(() => Assert.Equal(["Gamma Hybrid"], Names(page)));
        // A view-own user is not offered scheme creation.
        Assert.DoesNotContain("Create Scheme", page.Markup);
    }

    [Fact]
    public async Task A_scheme_is_created_and_its_page_opens()
    {
        await SignInAsync("edit.own@company.example");
        var dialogs = Render<MudDialogProvider>();
        var page = Render<SchemesPage>();

        Click(page, "Create Scheme");
        // The dialog is ready once its "Compendia code" label shows; its first input is the name
        // and its second the PSR number.
        dialogs.WaitForAssertion(() => Assert.Contains("Compendia code", dialogs.Markup));
        dialogs.FindAll("input")[0].Change("Acme Pension Scheme");
        dialogs.FindAll("input")[1].Change("12345678");
        await Choose(dialogs, "Scheme type", DcTrust);
        Click(dialogs, "Create");

        dialogs.WaitForAssertion(() => Assert.Single(Store.Table("Schemes")));
        var scheme = Store.Table("Schemes")[0];
        // Creating navigates to /Schemes/{id} of the new row. The test then renders that page
        // itself and checks that it shows the "DC (trust)" type name and the values that were
        // entered.
        page.WaitForAssertion(() => Assert.EndsWith($"/Schemes/{scheme.Num("id")}", Uri));
        var view = ViewPage(scheme);
        view.WaitForAssertion(() => Assert.Contains("DC (trust)", view.Markup));
        Assert.Contains("Acme Pension Scheme", view.Markup);
        Assert.Contains("12345678", view.Markup);
        Assert.Contains("PSR number:", view.Find(".mud-card").TextContent);
    }

    [Fact]
    public async Task A_PSR_number_of_the_wrong_form_is_refused()
    {
        await SignInAsync("edit.own@company.example");
        var dialogs = Render<MudDialogProvider>();
        var page = Render<SchemesPage>();

        Click(page, "Create Scheme");
        dialogs.WaitForAssertion(() => Assert.Contains("Compendia code", dialogs.Markup));
        dialogs.FindAll("input")[0].Change("Acme Pension Scheme");
        // 22345678 has eight digits but starts with 2, so it breaks the rule in the message and no
        // scheme reaches the store.
        dialogs.FindAll("input")[1].Change("22345678");
        Click(dialogs, "Create");

        dialogs.WaitForAssertion(() => Assert.Contains("The PSR number should be 8 digits, and start with a 1.", dialogs.Markup));
        Assert.Empty(Store.Table("Schemes"));
    }

    [Fact]
    public async Task An_edit_is_saved_shown_and_audited()
    {
        await SignInAsync("edit.own@company.example");
        var scheme = Scheme("Acme Pension Scheme");
        var dialogs = Render<MudDialogProvider>();
        var page = ViewPage(scheme);
        Click(page, "Edit");

        dialogs.WaitForAssertion(() => Assert.Contains("Update", dialogs.Markup));
        dialogs.FindAll("input")[0].Change("Acme Retirement Plan");
        Click(dialogs, "Update");

        page.WaitForAssertion(() => Assert.Contains("Acme Retirement Plan", page.Find(".mud-card").TextContent));
        page.WaitForAssertion(() => Assert.Equal("Acme Retirement Plan", scheme.Str("name")));
        // The audit row records the changed property, its new value and action id 2.
        Assert.Contains(Store.Table("Audit"), log => log.Str("property") == "Name" && log.Str("value") == "Acme Retirement Plan" && log.Num("actionId") == 2);
    }

    [Fact]
    public async Task A_verifier_verifies_the_scheme()
    {
        await SignInAsync("verifier@company.example");
        var scheme = Scheme("Acme Pension Scheme");
        var tab = Render<SchemeVerification>(ps => ps.Add(p => p.SchemeId, scheme.Num("id")));
        tab.WaitForAssertion(() => Assert.Contains("This scheme is not verified.", tab.Markup));

        Click(tab, "Edit");
        tab.WaitForAssertion(() => Assert.Contains("Primary means of verification", tab.Markup));
        await Choose(tab, "Primary means of verification", FcaRegister);
        // The third input on the edit form takes the verification text that the tab shows after
        // the update.
        tab.FindAll("input")[2].Change("Seen on the register");
        Click(tab, "Update");

        tab.WaitForAssertion(() => Assert.Equal(FcaRegister, scheme.Num("primaryMeansOfVerificationId")));
        tab.WaitForAssertion(() => Assert.Contains("Seen on the register", tab.Markup));
    }

    [Fact]
    public async Task A_scheme_without_clients_is_deleted_and_the_list_opens()
    {
        await SignInAsync("edit.own@company.example");
        var scheme = Scheme("Acme Pension Scheme");
        var dialogs = Render<MudDialogProvider>();
        var page = ViewPage(scheme);
        Click(page, "Delete");

        Click(dialogs, "Yes");

        // Deleting a scheme that no client holds navigates back to the list and removes the row.
        dialogs.WaitForAssertion(() => Assert.EndsWith("/Schemes", Uri));
        Assert.Empty(Store.Table("Schemes"));
    }

    [Fact]
    public async Task A_scheme_a_client_holds_cannot_be_deleted()
    {
        await SignInAsync("edit.own@company.example");
        var scheme = Scheme("Acme Pension Scheme");
        // A single ClientSchemes row naming the scheme is enough for the view page to render
        // Delete disabled.
        Row("ClientSchemes", ("clientId", 1), ("schemeId", scheme.Num("id")));

        var page = ViewPage(scheme);

        page.WaitForAssertion(() => Assert.True(page.FindAll("button").Single(b => b.TextContent.Trim() == "Delete").HasAttribute("disabled")));
    }

    [Fact]
    public async Task A_trustee_is_added_made_chair_and_removed()
    {
        await SignInAsync("edit.own@company.example");
        var scheme = Scheme("Acme Pension Scheme");
        var ann = Row("Contacts", ("firstname", "Ann"), ("surname", "Archer"), ("email", "ann@example.org"));
        // CloseButton is set so the add dialog has a close button, which the test clicks once the
        // trustee is added.
        var dialogs = Render<MudDialogProvider>(ps => ps.Add(p => p.CloseButton, true));
        var tab = Render<SchemeTrustees>(ps => ps.Add(p => p.SchemeId, scheme.Num("id")));

        Click(tab, "Add");
        dialogs.WaitForAssertion(() => Assert.Contains("ann@example.org", dialogs.Markup));
        // Clicking the button in Ann's row of the contact list adds a Trustees row pointing at her
        // contact id; Last takes the last row mentioning Ann.
        dialogs.FindAll("tr").Last(tr => tr.TextContent.Contains("Ann")).QuerySelector("button")!.Click();
        dialogs.WaitForAssertion(() => Assert.Equal(ann.Num("id"), Assert.Single(Store.Table("Trustees")).Num("contactId")));
        var trustee = Store.Table("Trustees")[0];
        dialogs.Find(".mud-button-close").Click();

        tab.WaitForAssertion(() => Assert.Contains("Ann Archer", tab.Markup));
        // Ticking the row's checkbox saves at once: the stored trustee's isChairOfBoard reads
        // "true" with no separate save step.
        tab.WaitForAssertion(() => tab.Find("tbody input[type=checkbox]").Change(true));
        tab.WaitForAssertion(() => Assert.Equal("true", trustee.Str("isChairOfBoard")));

        // The tab is rendered afresh before removal, so Remove acts on a component loaded from the
        // current store.
        tab = Render<SchemeTrustees>(ps => ps.Add(p => p.SchemeId, scheme.Num("id")));
        tab.WaitForAssertion(() => Assert.Contains("Ann Archer", tab.Markup));
        Click(tab, "Remove");
        dialogs.WaitForElement("button:contains('Yes')");
        Click(dialogs, "Yes");
        dialogs.WaitForAssertion(() => Assert.Empty(Store.Table("Trustees")));
    }

    [Fact]
    public async Task The_scheme_is_added_to_a_client_and_its_clients_tab_shows_it()
    {
        await SignInAsync("edit.own@company.example");
        var scheme = Scheme("Acme Pension Scheme");
        Scheme("Beta DC Trust", DcTrust);
        var client = Row("Clients", ("irisCode", "C001"), ("name", "Northwind Ltd"));

        var dialog = Render<CreateClientSchemeDialog>(ps => ps.Add(p => p.ClientId, client.Num("id")));
        dialog.WaitForAssertion(() => Assert.Equal(["Acme Pension Scheme", "Beta DC Trust"], Names(dialog)));
        // Adding Acme to the client drops it from the dialog's pick list, leaving Beta. The
        // scheme's clients tab then lists the client by name.
        dialog.FindAll("tr").Single(tr => tr.TextContent.Contains("Acme")).QuerySelector("button")!.Click();
        dialog.WaitForAssertion(() => Assert.Equal(["Beta DC Trust"], Names(dialog)));

        var tab = Render<SchemeClients>(ps => ps.Add(p => p.SchemeId, scheme.Num("id")));
        tab.WaitForAssertion(() => Assert.Equal(["Northwind Ltd"], Names(tab)));
    }

    [Fact]
    public async Task The_members_tab_shows_the_latest_figures_of_each_compendia_code()
    {
        await SignInAsync("view.own@company.example");
        var scheme = Scheme("Acme Pension Scheme");
        JsonObject Movement(string code, int active, string on) => Row("SchemeMovements", ("schemeId", scheme.Num("id")), ("compendiaCode", code),
            ("active", active), ("deferred", 80), ("pensioner", 40), ("other", 2), ("createdOn", on));
        // ACM1 has two movements and ACM2 has one. Only the latest createdOn per code is shown, so
        // ACM1 shows 120, not 100.
        Movement("ACM1", 100, "2026-01-31T00:00:00");
        Movement("ACM1", 120, "2026-06-30T00:00:00");
        Movement("ACM2", 10, "2026-06-30T00:00:00");

        var tab = Render<SchemeMovementTab>(ps => ps.Add(p => p.SchemeId, scheme.Num("id")));

        tab.WaitForAssertion(() => Assert.Equal(2, tab.FindAll("tbody tr").Count));
        // The first six cells are code, active, deferred, pensioner, other and total: 120 + 80 +
        // 40 + 2 = 242 for ACM1, and 10 + 80 + 40 + 2 = 132 for ACM2 in the second row.
        Assert.Equal(["ACM1", "120", "80", "40", "2", "242"], tab.FindAll("tbody tr")[0].Children.Take(6).Select(td => td.TextContent.Trim()));
        Assert.Equal("132", tab.FindAll("td[data-label=Total]")[1].TextContent.Trim());
    }
}
