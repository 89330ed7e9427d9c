/*
 * Tests the employer pages end to end against Store: list filtering and paging, the create and
 * edit dialogs, the audit trail, and the contacts, related employers, schemes and clients tabs. It
 * also covers verification rights and delete rules. Each test signs in as a role and seeds rows
 * through the Employer and Link helpers. It then renders a page or component beside a
 * MudDialogProvider and clicks buttons found by their visible text. ViewPage waits for the first
 * tab to finish loading; the tests then switch tabs and wait up to ten seconds for each panel's
 * text.
 */
using System.Globalization;
using System.Text.Json.Nodes;
using AngleSharp.Dom;
using ClientServicesApi.Api;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using PELDERIX.ClientServices.Web.Client.Components.Employers.Create;
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerContacts;
using PELDERIX.ClientServices.Web.Client.Components.Employers.View;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.Components;
using EmployersPage = PELDERIX.ClientServices.Web.Client.Pages.Employers;

namespace PELDERIX.ClientServices.Tests.Employers;

public class EmployerTests : AppTestContext
{
    /// <summary>
    /// Named ids used both to seed rows and to pick options: Client, Trustee and Advisor as
    /// employerTypeId values, Bread and Software as subSectorId values.
    /// </summary>
    private const int Client = 3, Trustee = 2, Advisor = 1, Bread = 75, Software = 523;

    /// <summary>
    /// Seeds an employer with a fixed company number and employerTypeOfBusinessId 3; the sector ids
    /// default to null, which become JSON null properties, and the stored row is returned for later
    /// id and field reads.
    /// </summary>
    private JsonObject Employer(string name, int typeId, int? subSectorId = null, int? sectorId = null) => Store.Add("Employers", new JsonObject
    {
        ["name"] = name, ["companyNumber"] = "01234567", ["employerTypeId"] = typeId, ["employerTypeOfBusinessId"] = 3,
        ["subSectorId"] = subSectorId, ["sectorId"] = sectorId
    });

    /// <summary>
    /// Builds a row from field and value pairs, so any link table can be seeded in one call with
    /// its foreign keys.
    /// </summary>
    private JsonObject Link(string table, params (string Field, object Value)[] fields)
    {
        var row = new JsonObject();
        foreach (var (field, value) in fields) row[field] = JsonValue.Create(value);
        return Store.Add(table, row);
    }

    /// <summary>
    /// Clicks the first element whose trimmed text equals the label, ignoring case; First throws
    /// when none matches, which fails the test at the missing button.
    /// </summary>
    private static void Click(IEnumerable<IElement> buttons, string text) =>
        buttons.First(e => e.TextContent.Trim().Equals(text, StringComparison.OrdinalIgnoreCase)).Click();

    /// <summary>
    /// The employer's page once its first tab has loaded.
    /// </summary>
    private IRenderedComponent<ViewEmployer> ViewPage(JsonObject employer)
    {
        // The page takes the employer id as a string parameter.
        var page = Render<ViewEmployer>(ps => ps.Add(p => p.EmployerId, employer.Num("id").ToString()));
        // Two waits: the first panel's text must appear, then its Loading text must be gone, so
        // callers never act on a half-loaded tab; each wait allows ten seconds.
        page.WaitForAssertion(() => Assert.Contains("following contacts", page.Find(".mud-tabs-panels").TextContent), TimeSpan.FromSeconds(10));
        page.WaitForAssertion(() => Assert.DoesNotContain("Loading", page.Find(".mud-tabs-panels").TextContent), TimeSpan.FromSeconds(10));
        return page;
    }

    [Fact]
    public async Task The_list_filters_by_employer_type()
    {
        await SignInAsync("edit.own@company.example");
        Employer("Acme Widgets", Client);
        Employer("Trustco", Trustee);
        Employer("Advise & Co", Advisor);

        var page = Render<EmployersPage>();
        // All three employers are listed before the filter is applied; choosing Trustee must leave
        // only Trustco in the Name column.
        page.WaitForAssertion(() => Assert.Contains("1-3 of 3", page.Markup));
        await Choose(page, "Employer type", Trustee);

        page.WaitForAssertion(() => Assert.Equal(["Trustco"], page.FindAll("td[data-label=Name]").Select(td => td.TextContent)));
    }

    [Fact]
    public async Task A_sector_first_met_on_the_next_page_is_offered()
    {
        await SignInAsync("edit.own@company.example");
        // Twenty-five bakeries, i from 10 to 34, with sub-sector Bread and sector 3, plus Zeta
        // Soft in sector 10: 26 rows, shown 25 per page as 1-25 of 26.
        for (var i = 10; i < 35; i++) Employer($"Bakery {i}", Client, Bread, 3);
        Employer("Zeta Soft", Client, Software, 10);
        var page = Render<EmployersPage>();
        page.WaitForAssertion(() => Assert.Contains("1-25 of 26", page.Markup));

        // Zeta Soft appears only after moving to the next page; the Sector select opened there
        // must then offer sector 10 among its items.
        page.Find("button[aria-label='Next page']").Click();
        page.WaitForAssertion(() => Assert.Contains("Zeta Soft", page.Markup));
        var sector = page.FindComponents<FASelect<int>>().Single(s => s.Instance.Label == "Sector");
        sector.Find(".mud-input-control").Click();

        sector.WaitForAssertion(() => Assert.Contains(10, sector.FindComponents<MudSelectItem<int>>().Select(item => item.Instance.Value)));
    }

    [Fact]
    public async Task An_employer_is_created_and_its_page_shows_it()
    {
        await SignInAsync("edit.own@company.example");
        var dialogs = Render<MudDialogProvider>();
        var page = Render<EmployersPage>();

        Click(page.FindAll("button"), "Create Employer");
        // Waits for the dialog's type-of-business field before typing the name into its first
        // input.
        dialogs.WaitForAssertion(() => Assert.Contains("Employer type of business", dialogs.Markup));
        dialogs.FindAll("input")[0].Change("Acme Widgets");
        await Choose(dialogs, "Employer type", Client);
        await Choose(dialogs, "Employer type of business", 4);
        Click(dialogs.FindAll("button"), "Create");

        var navigation = Services.GetRequiredService<NavigationManager>();
        // Exactly one employer must be stored, and the page must navigate to /Employers/ followed
        // by its id before the view page is rendered for it.
        dialogs.WaitForAssertion(() => Assert.Single(Store.Table("Employers")));
        var employer = Store.Table("Employers")[0];
        page.WaitForAssertion(() => Assert.EndsWith($"/Employers/{employer.Num("id")}", navigation.Uri));
        var view = ViewPage(employer);
        view.WaitForAssertion(() => Assert.Contains("Acme Widgets", view.Markup));
        Assert.Contains("Private unlimited company", view.Markup);
    }

    [Fact]
    public async Task An_employer_with_no_name_is_not_created()
    {
        await SignInAsync("edit.own@company.example");
        var dialogs = Render<MudDialogProvider>();
        var page = Render<EmployersPage>();

        Click(page.FindAll("button"), "Create Employer");
        dialogs.WaitForAssertion(() => Assert.Contains("Employer type of business", dialogs.Markup));
        await Choose(dialogs, "Employer type", Client);
        await Choose(dialogs, "Employer type of business", 4);
        Click(dialogs.FindAll("button"), "Create");

        // Without a name the dialog shows the validation message and no row is stored, even though
        // both selects were set.
        dialogs.WaitForAssertion(() => Assert.Contains("Name cannot be empty.", dialogs.Markup));
        Assert.Empty(Store.Table("Employers"));
    }

    [Fact]
    public async Task An_edit_changes_the_sector_and_the_audit_trail_shows_the_old_value()
    {
        await SignInAsync("edit.own@company.example");
        var employer = Employer("Acme Widgets", Client, Bread, 3);
        // Seeds an audit entry for subSectorId so the trail holds a Created row with the starting
        // value Bread.
        Store.Audit(null, "Employers", employer, null, "subSectorId");
        var dialogs = Render<MudDialogProvider>();
        var page = ViewPage(employer);

        Click(page.FindAll("button"), "Edit");
        dialogs.WaitForAssertion(() => Assert.Contains("Update", dialogs.Markup));
        var subSector = dialogs.FindComponent<MudAutocomplete<SubSector>>();
        // Selects the software sub-sector through the autocomplete's own API on the renderer's
        // dispatcher, rather than by typing into it.
        await subSector.InvokeAsync(() => subSector.Instance.SelectOptionAsync(SubSector.OTHER_SOFTWARE_PUBLISHING));
        Click(dialogs.FindAll("button"), "Update");

        page.WaitForAssertion(() => Assert.Contains("Information and communication", page.Markup));
        // After Update the sector text on the page changes and the stored subSectorId becomes
        // Software.
        page.WaitForAssertion(() => Assert.Equal(Software, employer.Num("subSectorId")));
        // Clicks the second element titled Audit trail; the dialog's rows, reduced to their first
        // two cells, must read newest first: Updated 523 (Software), then Created 75 (Bread).
        page.FindAll("svg").Where(svg => svg.TextContent.Contains("Audit trail")).ElementAt(1).Click();
        dialogs.WaitForAssertion(() => Assert.Contains("Updated", dialogs.Markup));
        Assert.Equal(["Updated 523", "Created 75"], dialogs.FindAll("tbody tr")
            .Select(tr => string.Join(" ", tr.QuerySelectorAll("td").Take(2).Select(td => td.TextContent))));
    }

    [Fact]
    public async Task A_contact_is_linked_and_offered_the_contact_lists_of_the_employers_clients()
    {
        await SignInAsync("edit.own@company.example");
        var employer = Employer("Acme Widgets", Client);
        var contact = Store.Add("Contacts", new JsonObject { ["firstname"] = "Jo", ["surname"] = "Bloggs", ["email"] = "jo@acme.example" });
        var client = Store.Add("Clients", new JsonObject { ["irisCode"] = "ACM01", ["name"] = "Acme Pension Plan" });
        // Links the employer to a client that owns a contact list, so that once the contact is
        // added the dialog offers that client's Trustee pack list.
        Link("ClientEmployers", ("clientId", client.Num("id")), ("employerId", employer.Num("id")));
        var list = Link("ContactLists", ("clientId", client.Num("id")), ("name", "Trustee pack"));
        var dialogs = Render<MudDialogProvider>();
        var contacts = Render<EmployerContacts>(ps => ps.Add(p => p.EmployerId, employer.Num("id")));

        Click(contacts.FindAll("button"), "Add");
        dialogs.WaitForAssertion(() => Assert.Contains("jo@acme.example", dialogs.Markup));
        // Add in the Bloggs row of the picker links the contact; the same dialog then shows the
        // client's lists, where the row expander reveals Trustee pack.
        Click(Row(dialogs, "Bloggs").QuerySelectorAll("button"), "Add");

        contacts.WaitForAssertion(() => Assert.Contains("Jo Bloggs", contacts.Markup));
        dialogs.WaitForAssertion(() => Assert.Contains("Acme Pension Plan", dialogs.Markup));
        dialogs.Find(".mud-table-row-expander").Click();
        Click(Row(dialogs, "Trustee pack").QuerySelectorAll("button"), "Add");
        dialogs.WaitForAssertion(() => Assert.Single(Store.Where("ContactListMembers", "contactListId", list.Num("id"))));
        // Both links must exist: one membership in Trustee pack and one EmployerContacts row
        // pointing at Jo.
        Assert.Equal(contact.Num("id"), Store.Where("EmployerContacts", "employerId", employer.Num("id")).Single().Num("contactId"));
    }

    [Fact]
    public async Task A_contact_is_removed_from_the_employer()
    {
        await SignInAsync("edit.own@company.example");
        var employer = Employer("Acme Widgets", Client);
        var contact = Store.Add("Contacts", new JsonObject { ["firstname"] = "Jo", ["surname"] = "Bloggs", ["email"] = "jo@acme.example" });
        Link("EmployerContacts", ("employerId", employer.Num("id")), ("contactId", contact.Num("id")));
        var dialogs = Render<MudDialogProvider>();
        var contacts = Render<EmployerContacts>(ps => ps.Add(p => p.EmployerId, employer.Num("id")));

        contacts.WaitForAssertion(() => Assert.Contains("Jo Bloggs", contacts.Markup));
        Click(Row(contacts, "Bloggs").QuerySelectorAll("button"), "Remove");
        dialogs.WaitForAssertion(() => Assert.Contains("Are you sure?", dialogs.Markup));
        Click(dialogs.FindAll("button"), "Yes");

        // Removing only unlinks: the EmployerContacts row goes and the tab shows its empty text,
        // while the contact itself stays in Store.
        contacts.WaitForAssertion(() => Assert.Contains("No records have been found", contacts.Markup));
        Assert.Empty(Store.Table("EmployerContacts"));
        Assert.NotNull(Store.Find("Contacts", contact.Num("id")));
    }

    [Fact]
    public async Task A_related_employer_and_a_scheme_are_linked()
    {
        await SignInAsync("edit.own@company.example");
        var employer = Employer("Acme Widgets", Client);
        Employer("Acme Holdings", Advisor);
        Store.Add("Schemes", new JsonObject { ["name"] = "Acme Pension Scheme", ["psrNumber"] = 12345678, ["schemeTypeId"] = 1 });
        var dialogs = Render<MudDialogProvider>();
        var page = ViewPage(employer);

        // Related Employers and Schemes are tab panels; each Add opens a picker dialog listing
        // candidates: Acme Holdings for the first, and the scheme with its PSR number for the
        // second.
        Click(page.FindAll(".mud-tab"), "Related Employers");
        page.WaitForAssertion(() => Assert.Contains("This employer is related to", page.Markup));
        Click(page.FindAll("button"), "Add");
        dialogs.WaitForAssertion(() => Assert.Contains("Acme Holdings", dialogs.Markup));
        Click(Row(dialogs, "Acme Holdings").QuerySelectorAll("button"), "Add");
        page.WaitForAssertion(() => Assert.Contains("Acme Holdings", page.Find(".mud-tabs-panels").TextContent), TimeSpan.FromSeconds(10));

        Click(page.FindAll(".mud-tab"), "Schemes");
        page.WaitForAssertion(() => Assert.Contains("This employer has the following schemes", page.Markup));
        Click(page.FindAll(".mud-tabs-panels button"), "Add");
        dialogs.WaitForAssertion(() => Assert.Contains("12345678", dialogs.Markup));
        Click(Row(dialogs, "Acme Pension Scheme").QuerySelectorAll("button"), "Add");
        page.WaitForAssertion(() => Assert.Contains("Acme Pension Scheme", page.Find(".mud-tabs-panels").TextContent), TimeSpan.FromSeconds(10));
        // Each Add must have stored exactly one link row.
        Assert.Single(Store.Table("RelatedEmployers"));
        Assert.Single(Store.Table("EmployerSchemes"));
    }

    [Fact]
    public async Task A_trustee_firm_lists_the_schemes_and_clients_its_contacts_are_trustees_for()
    {
        await SignInAsync("edit.own@company.example");
        var firm = Employer("Trustco", Trustee);
        var contact = Store.Add("Contacts", new JsonObject { ["firstname"] = "Jo", ["surname"] = "Bloggs" });
        var scheme = Store.Add("Schemes", new JsonObject { ["name"] = "Acme Pension Scheme", ["psrNumber"] = 12345678, ["schemeTypeId"] = 1 });
        var client = Store.Add("Clients", new JsonObject { ["irisCode"] = "ACM01", ["name"] = "Acme Pension Plan" });
        // The firm reaches the scheme only through its contact: firm to contact through
        // EmployerContacts, contact to scheme as trustee, scheme to client through ClientSchemes.
        Link("EmployerContacts", ("employerId", firm.Num("id")), ("contactId", contact.Num("id")));
        Link("Trustees", ("schemeId", scheme.Num("id")), ("contactId", contact.Num("id")));
        Link("ClientSchemes", ("clientId", client.Num("id")), ("schemeId", scheme.Num("id")));
        var page = ViewPage(firm);

        Click(page.FindAll(".mud-tab"), "Schemes");
        page.WaitForAssertion(() => Assert.Contains("Acme Pension Scheme", page.Find(".mud-tabs-panels").TextContent), TimeSpan.FromSeconds(10));
        // For a trustee firm the Schemes panel lists the scheme without an Add button, and the
        // Clients tab shows the client's irisCode ACM01.
        Assert.DoesNotContain(page.FindAll(".mud-tabs-panels button"), b => b.TextContent.Trim() == "Add");
        Click(page.FindAll(".mud-tab"), "Clients");
        page.WaitForAssertion(() => Assert.Contains("ACM01", page.Find(".mud-tabs-panels").TextContent), TimeSpan.FromSeconds(10));
    }

    /// <summary>
    /// The employer's verification edit form, opened by a Client Verifier from the Verification tab.
    /// </summary>
    private async Task<IRenderedComponent<ViewEmployer>> VerificationFormAsync(JsonObject employer)
    {
        await SignInAsync("verifier@company.example");
        var page = ViewPage(employer);
        Click(page.FindAll(".mud-tab"), "Verification");
        page.WaitForAssertion(() => Assert.Contains("This employer is not verified.", page.Markup));
        Click(page.FindAll(".mud-tabs-panels button"), "Edit");
        page.WaitForAssertion(() => Assert.Contains("Primary means of verification", page.Markup));
        return page;
    }

    [Fact]
    public async Task Verification_is_saved_by_a_Client_Verifier()
    {
        var employer = Employer("Acme Widgets", Client);
        var page = await VerificationFormAsync(employer);

        await Choose(page, "Primary means of verification", PrimaryMeansOfVerification.FCA_REGISTER.Value);
        // The last text input in the panel takes the residency value saved as uboResidency.
        page.FindAll(".mud-tabs-panels input").Last(i => i.GetAttribute("type") == "text").Change("UK");
        Click(page.FindAll(".mud-tabs-panels button"), "Update");

        page.WaitForAssertion(() => Assert.Contains("FCA Register", page.Find(".mud-tabs-panels").TextContent), TimeSpan.FromSeconds(10));
        // The panel shows the chosen means as FCA Register and the row holds its id.
        page.WaitForAssertion(() => Assert.Equal(PrimaryMeansOfVerification.FCA_REGISTER.Value, employer.Num("primaryMeansOfVerificationId")));
        Assert.Equal("UK", employer.Str("uboResidency"));
    }

    [Fact]
    public async Task A_date_typed_day_first_is_kept_under_a_US_culture()
    {
        // Sets a month-first culture: 14/11/2026 cannot be read as month 14, so the test shows the
        // form keeps the day-first date and stores 2026-11-14.
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
        var employer = Employer("Acme Widgets", Client);
        var page = await VerificationFormAsync(employer);

        // The first input in the verification form is the one saved as dateLastVerified.
        page.Find(".mud-tabs-panels input").Change("14/11/2026");
        Click(page.FindAll(".mud-tabs-panels button"), "Update");

        page.WaitForAssertion(() => Assert.StartsWith("2026-11-14", employer.Str("dateLastVerified")), TimeSpan.FromSeconds(10));
    }

    [Theory]
    [InlineData("edit.own@company.example")]
    [InlineData("view.own@company.example")]
    public async Task Only_a_verifier_may_edit_the_verification(string email)
    {
        // Both the edit and view roles see the unverified status but no Edit button in the
        // Verification panel.
        await SignInAsync(email);
        var page = ViewPage(Employer("Acme Widgets", Client));

        Click(page.FindAll(".mud-tab"), "Verification");

        page.WaitForAssertion(() => Assert.Contains("This employer is not verified.", page.Markup));
        Assert.DoesNotContain(page.FindAll(".mud-tabs-panels button"), b => b.TextContent.Trim() == "Edit");
    }

    [Fact]
    public async Task Delete_is_refused_while_the_employer_is_linked_and_works_once_it_is_not()
    {
        await SignInAsync("edit.own@company.example");
        var employer = Employer("Acme Widgets", Client);
        var other = Employer("Acme Holdings", Advisor);
        // Acme Widgets is the related side of this link, and that alone must disable its Delete
        // button.
        var link = Link("RelatedEmployers", ("employerId", other.Num("id")), ("relatedEmployerId", employer.Num("id")));
        var dialogs = Render<MudDialogProvider>();
        var page = ViewPage(employer);
        Assert.True(page.FindAll("button").Single(b => b.TextContent.Trim() == "Delete").HasAttribute("disabled"));

        // Once the link is removed the page is rendered again, and Delete must become enabled.
        Store.Remove("RelatedEmployers", link.Num("id"));
        page = ViewPage(employer);
        page.WaitForAssertion(() => Assert.False(page.FindAll("button").Single(b => b.TextContent.Trim() == "Delete").HasAttribute("disabled")));
        // A scheme link added after the page loaded, to scheme 99, which no row backs, must make
        // the confirmed delete fail: the dialog closes and the employer stays in Store.
        Link("EmployerSchemes", ("employerId", employer.Num("id")), ("schemeId", 99));
        Click(page.FindAll("button"), "Delete");
        dialogs.WaitForAssertion(() => Assert.Contains("Are you sure?", dialogs.Markup));
        Click(dialogs.FindAll("button"), "Yes");
        dialogs.WaitForAssertion(() => Assert.DoesNotContain("Are you sure?", dialogs.Markup));
        Assert.NotNull(Store.Find("Employers", employer.Num("id")));

        // With the link table cleared, the same delete succeeds: the row is gone and the app
        // navigates back to /Employers.
        Store.Table("EmployerSchemes").Clear();
        Click(page.FindAll("button"), "Delete");
        dialogs.WaitForAssertion(() => Assert.Contains("Are you sure?", dialogs.Markup));
        Click(dialogs.FindAll("button"), "Yes");
        dialogs.WaitForAssertion(() => Assert.Null(Store.Find("Employers", employer.Num("id"))));
        Assert.EndsWith("/Employers", Services.GetRequiredService<NavigationManager>().Uri);
    }

    [Fact]
    public async Task A_new_employer_made_for_a_scheme_is_linked_to_it_and_not_opened()
    {
        await SignInAsync("edit.own@company.example");
        var scheme = Store.Add("Schemes", new JsonObject { ["name"] = "Acme Pension Scheme", ["psrNumber"] = 12345678, ["schemeTypeId"] = 1 });
        var dialogs = Render<MudDialogProvider>();
        // Shows CreateEmployerDialog inside FADialog through IDialogService, with the scheme's id
        // as its SchemeId parameter.
        RenderFragment content = b => { b.OpenComponent<CreateEmployerDialog>(0); b.AddComponentParameter(1, "SchemeId", (int?)scheme.Num("id")); b.CloseComponent(); };
        await dialogs.InvokeAsync(() => Services.GetRequiredService<IDialogService>().Show<FADialog>("Create Employer", new DialogParameters { ["DialogContent"] = content }));

        dialogs.WaitForAssertion(() => Assert.Contains("Employer type of business", dialogs.Markup));
        dialogs.FindAll("input")[0].Change("Acme Widgets");
        await Choose(dialogs, "Employer type", Client);
        await Choose(dialogs, "Employer type of business", 4);
        Click(dialogs.FindAll("button"), "Create");

        // The new employer must be linked to the scheme through one EmployerSchemes row, and the
        // URI must show that no employer page was opened.
        dialogs.WaitForAssertion(() => Assert.Single(Store.Table("EmployerSchemes")));
        Assert.Equal(Store.Table("Employers").Single().Num("id"), Store.Table("EmployerSchemes")[0].Num("employerId"));
        Assert.DoesNotContain("/Employers/", Services.GetRequiredService<NavigationManager>().Uri);
    }
}
