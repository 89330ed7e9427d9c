/*
 * Tests the contact list page, sidebar, dialogs and tabs end to end against Store. Each test signs
 * in as a role and seeds contacts and linked rows into Store. It then renders a page or component,
 * alongside a MudDialogProvider wherever a dialog opens, and clicks through it. Afterwards it
 * checks the markup, the NavigationManager URI or the rows Store holds. Dialog content renders
 * inside the provider rather than the page, so inputs and confirm buttons are looked up on the
 * provider's rendered output.
 */
using System.Text.Json.Nodes;
using AngleSharp.Dom;
using ClientServicesApi.Api;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.ContactLists;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.Create;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.Employers;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.Referrals;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.Schemes;
using PELDERIX.Components;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.View;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.View;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using ContactsPage = PELDERIX.ClientServices.Web.Client.Pages.Contacts;

namespace PELDERIX.ClientServices.Tests.Contacts;

public class ContactsTests : AppTestContext
{
    /// <summary>
    /// Seeds a contact row and returns the id Store gave it, which tests use to render components
    /// and to find linked rows.
    /// </summary>
    private int AddContact(string firstname, string surname, string email) =>
        Store.Add("Contacts", new JsonObject { ["firstname"] = firstname, ["surname"] = surname, ["email"] = email }).Num("id");

    /// <summary>
    /// Waits until more than two inputs have rendered, so the three indexes the tests fill (first
    /// name, surname, email) exist; before the dialog opens the list can be shorter and indexing
    /// would throw.
    /// </summary>
    private static IReadOnlyList<IElement> Inputs<T>(IRenderedComponent<T> cut) where T : IComponent
    {
        cut.WaitForAssertion(() => Assert.True(cut.FindAll("input").Count > 2));
        return cut.FindAll("input");
    }

    /// <summary>
    /// Read fresh on each access, so waits see navigation that happens after a click.
    /// </summary>
    private string Uri => Services.GetRequiredService<NavigationManager>().Uri;

    /// <summary>
    /// Loads the contact from the api/Contact/View/V1 endpoint through AuthClient, then renders the
    /// sidebar with that response as its Contact parameter.
    /// </summary>
    private async Task<IRenderedComponent<ViewContactSidebar>> RenderSidebarAsync(int id)
    {
        var contact = await Services.GetRequiredService<AuthClient>().GetFromJsonAsync<ViewContact.Response>($"api/Contact/View/V1/{id}");
        return Render<ViewContactSidebar>(ps => ps.Add(s => s.Contact, contact));
    }

    [Fact]
    public async Task The_list_searches_names_and_emails()
    {
        await SignInAsync("view.own@company.example");
        AddContact("Ann", "Archer", "ann@example.com");
        AddContact("Bob", "Baker", "bob@example.com");
        AddContact("Cara", "Cole", "cara@other.org");

        var page = Render<ContactsPage>();
        // Waits for all three seeded rows before searching, so the filter applies to a loaded
        // table; the term example.com matches Ann's and Bob's emails but not Cara's other.org
        // address, leaving Ann and Bob.
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll("tbody tr").Count));
        page.Find("input").Change("example.com");

        page.WaitForAssertion(() => Assert.Equal(["Ann", "Bob"], page.FindAll("tbody tr td:first-child").Select(td => td.TextContent)));
    }

    [Fact]
    public async Task A_contact_created_alone_is_stored_and_opened()
    {
        await SignInAsync("edit.own@company.example");
        var dialogs = Render<MudDialogProvider>();
        var page = Render<ContactsPage>();

        Click(page, "Create Contact");
        var inputs = Inputs(dialogs);
        inputs[0].Change("Ann");
        inputs[1].Change("Archer");
        inputs[2].Change("ann@example.com");
        Click(dialogs, "Create");

        // Creating opens the new contact: the URI must end with /Contacts/ followed by the id
        // Store assigned to the row with this email.
        dialogs.WaitForAssertion(() => Assert.EndsWith($"/Contacts/{Store.Where("Contacts", "email", "ann@example.com").Single().Num("id")}", Uri));
    }

    [Fact]
    public async Task An_email_of_the_wrong_form_is_refused_and_nothing_stored()
    {
        await SignInAsync("edit.own@company.example");
        var dialogs = Render<MudDialogProvider>();
        var page = Render<ContactsPage>();

        Click(page, "Create Contact");
        var inputs = Inputs(dialogs);
        inputs[0].Change("Ann");
        inputs[1].Change("Archer");
        // The email has no @, so the dialog must show the validation message and the Contacts
        // table stays empty.
        inputs[2].Change("ann.example.com");
        Click(dialogs, "Create");

        dialogs.WaitForAssertion(() => Assert.Contains("This email is not valid.", dialogs.Markup));
        Assert.Empty(Store.Table("Contacts"));
    }

    [Fact]
    public async Task Edit_changes_the_email()
    {
        await SignInAsync("edit.own@company.example");
        var id = AddContact("Ann", "Archer", "ann@example.com");
        var dialogs = Render<MudDialogProvider>();
        var sidebar = await RenderSidebarAsync(id);

        Click(sidebar, "Edit");
        // The third input is the email; waiting for its value ensures the edit dialog has loaded
        // the current contact before it is changed.
        dialogs.WaitForAssertion(() => Assert.Equal("ann@example.com", dialogs.FindAll("input")[2].GetAttribute("value")));
        dialogs.FindAll("input")[2].Change("ann.archer@example.org");
        Click(dialogs, "Update");

        dialogs.WaitForAssertion(() => Assert.Equal("ann.archer@example.org", Store.Find("Contacts", id)!.Str("email")));
    }

    [Fact]
    public async Task Delete_removes_the_contact_and_goes_back_to_the_list()
    {
        await SignInAsync("edit.own@company.example");
        var id = AddContact("Bob", "Baker", "bob@example.com");
        var dialogs = Render<MudDialogProvider>();
        var sidebar = await RenderSidebarAsync(id);

        Click(sidebar, "Delete");
        // Yes confirms the delete; the contact's row must be gone from Store and the page back on
        // the list.
        Click(dialogs, "Yes");

        dialogs.WaitForAssertion(() => Assert.EndsWith("/Contacts", Uri));
        Assert.Null(Store.Find("Contacts", id));
    }

    [Theory]
    [InlineData("Trustees", "contactId")]
    [InlineData("Clients", "individualReferrerId")]
    public async Task A_trustee_or_referrer_cannot_be_deleted(string table, string field)
    {
        await SignInAsync("admin@company.example");
        var id = AddContact("Tom", "Trent", "tom@example.com");
        // Seeds one row that points at the contact through the given field, Trustees.contactId or
        // Clients.individualReferrerId; either link alone must leave the Delete button disabled.
        Store.Add(table, new JsonObject { [field] = id });

        var sidebar = await RenderSidebarAsync(id);

        Assert.True(sidebar.FindAll("button").Single(b => b.TextContent.Contains("Delete")).HasAttribute("disabled"));
    }

    [Fact]
    public async Task The_contact_lists_show_and_the_contact_is_added_to_and_removed_from_them()
    {
        await SignInAsync("edit.own@company.example");
        var id = AddContact("Ann", "Archer", "ann@example.com");
        var client = Store.Add("Clients", new JsonObject { ["irisCode"] = "ACM01", ["name"] = "Acme Holdings" }).Num("id");
        var board = Store.Add("ContactLists", new JsonObject { ["clientId"] = client, ["name"] = "Trustee board" }).Num("id");
        var invoices = Store.Add("ContactLists", new JsonObject { ["clientId"] = client, ["name"] = "Invoices" }).Num("id");
        // The contact starts on the Trustee board list with recipient type 2 and not on Invoices,
        // so Invoices is the list the dialog can add it to.
        Store.Add("ContactListMembers", new JsonObject { ["contactListId"] = board, ["contactId"] = id, ["emailRecipientTypeId"] = 2 });
        var dialogs = Render<MudDialogProvider>();
        var tab = Render<ContactContactLists>(ps => ps.Add(t => t.ContactId, id));

        tab.WaitForAssertion(() => Assert.Contains("Acme Holdings (ACM01)", Row(tab, "Trustee board").TextContent));
        // The recipient type appears in the row as the text CC.
        Assert.Contains("CC", Row(tab, "Trustee board").TextContent);

        Click(tab, "Add");
        // Each click sits inside WaitForAssertion, so it is retried until the row and its button
        // have rendered. It clicks the first button in the client's row, then the last button in
        // the Invoices row, which must add the contact with recipient type 1.
        dialogs.WaitForAssertion(() => Row(dialogs, "Acme Holdings").QuerySelector("button")!.Click());
        dialogs.WaitForAssertion(() => Row(dialogs, "Invoices").QuerySelectorAll("button").Last().Click());
        dialogs.WaitForAssertion(() => Assert.Single(Store.Where("ContactListMembers", "contactListId", invoices), m => m.Num("contactId") == id && m.Num("emailRecipientTypeId") == 1));
        tab.WaitForAssertion(() => Assert.Contains("Invoices", tab.Markup));

        // The first button in the Trustee board row removes the membership after the Yes
        // confirmation; the row disappears and Store keeps no members for that list.
        Row(tab, "Trustee board").QuerySelector("button")!.Click();
        Click(dialogs, "Yes");
        tab.WaitForAssertion(() => Assert.DoesNotContain("Trustee board", tab.Markup));
        Assert.Empty(Store.Where("ContactListMembers", "contactListId", board));
    }

    /// <summary>
    /// Shows CreateContactDialog inside FADialog through IDialogService. It passes the owner id
    /// under the given parameter name, with DontRedirect set so creating does not open the new
    /// contact. It then fills and submits the Tom Trent form and returns the provider for the
    /// caller's waits.
    /// </summary>
    private IRenderedComponent<MudDialogProvider> OpenCreateContactDialog(string parameter, int id)
    {
        var dialogs = Render<MudDialogProvider>();
        RenderFragment content = builder =>
        {
            builder.OpenComponent<CreateContactDialog>(0);
            builder.AddComponentParameter(1, parameter, id);
            builder.AddComponentParameter(2, "DontRedirect", true);
            builder.CloseComponent();
        };
        dialogs.InvokeAsync(() => Services.GetRequiredService<IDialogService>().Show<FADialog>("Create Contact", new DialogParameters { ["DialogContent"] = content }));
        var inputs = Inputs(dialogs);
        inputs[0].Change("Tom");
        inputs[1].Change("Trent");
        inputs[2].Change("tom@example.com");
        Click(dialogs, "Create");
        return dialogs;
    }

    [Theory]
    [InlineData("SchemeId", "Schemes", "Trustees", "schemeId")]
    [InlineData("EmployerId", "Employers", "EmployerContacts", "employerId")]
    public async Task A_contact_created_for_a_scheme_or_employer_is_linked_to_it(string parameter, string table, string links, string field)
    {
        await SignInAsync("edit.own@company.example");
        // One seed serves both theory cases: the row carries both employerTypeId and schemeTypeId,
        // whichever table it goes to.
        var owner = Store.Add(table, new JsonObject { ["name"] = "Acme", ["employerTypeId"] = 1, ["schemeTypeId"] = 1 }).Num("id");

        var dialogs = OpenCreateContactDialog(parameter, owner);

        // Single on both sides also checks that exactly one contact was created and exactly one
        // link row points at the owner.
        dialogs.WaitForAssertion(() => Assert.Equal(
            Store.Where("Contacts", "email", "tom@example.com").Single().Num("id"),
            Store.Where(links, field, owner).Single().Num("contactId")));
    }

    [Fact]
    public async Task The_contacts_employers_and_schemes_show_and_are_removed()
    {
        await SignInAsync("edit.own@company.example");
        var id = AddContact("Tom", "Trent", "tom@example.com");
        var employer = Store.Add("Employers", new JsonObject { ["name"] = "Acme Advisers", ["employerTypeId"] = 3, ["employerTypeOfBusinessId"] = 1 }).Num("id");
        var scheme = Store.Add("Schemes", new JsonObject { ["name"] = "Acme Pension Scheme", ["schemeTypeId"] = 1 }).Num("id");
        Store.Add("EmployerContacts", new JsonObject { ["employerId"] = employer, ["contactId"] = id });
        Store.Add("Trustees", new JsonObject { ["schemeId"] = scheme, ["contactId"] = id, ["isChairOfBoard"] = false });
        var dialogs = Render<MudDialogProvider>();
        var employers = Render<ContactEmployers>(ps => ps.Add(t => t.ContactId, id));
        var schemes = Render<ContactSchemes>(ps => ps.Add(t => t.ContactId, id));

        employers.WaitForAssertion(() => Row(employers, "Acme Advisers").QuerySelectorAll("button").Last().Click());
        Click(dialogs, "Yes");
        dialogs.WaitForAssertion(() => Assert.Empty(Store.Table("EmployerContacts")));
        // Waits for the first confirmation to close, so the second Yes click cannot land on its
        // buttons.
        dialogs.WaitForAssertion(() => Assert.Empty(dialogs.FindAll("button")));
        schemes.WaitForAssertion(() => Row(schemes, "Acme Pension Scheme").QuerySelectorAll("button").Last().Click());
        Click(dialogs, "Yes");

        dialogs.WaitForAssertion(() => Assert.Empty(Store.Table("Trustees")));
    }

    [Fact]
    public async Task Referrals_list_the_clients_the_contact_referred()
    {
        await SignInAsync("edit.own@company.example");
        var id = AddContact("Ann", "Archer", "ann@example.com");
        // Only Acme Holdings names this contact as individual referrer; Beta has none, so it must
        // be absent.
        Store.Add("Clients", new JsonObject { ["irisCode"] = "ACM01", ["name"] = "Acme Holdings", ["clientStatusId"] = 1, ["officeId"] = 1, ["sourceId"] = 2, ["individualReferrerId"] = id });
        Store.Add("Clients", new JsonObject { ["irisCode"] = "BET01", ["name"] = "Beta", ["clientStatusId"] = 1, ["officeId"] = 1, ["sourceId"] = 1 });

        var referrals = Render<ContactReferrals>(ps => ps.Add(t => t.ContactId, id));

        referrals.WaitForAssertion(() => Assert.Contains("Acme Holdings", referrals.Markup));
        Assert.DoesNotContain("Beta", referrals.Markup);
    }
}
