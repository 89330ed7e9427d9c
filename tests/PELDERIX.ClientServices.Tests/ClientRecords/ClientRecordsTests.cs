using System.Text.Json.Nodes;
using AngleSharp.Dom;
using ClientServicesApi.Api;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientTeam;
using PELDERIX.ClientServices.Web.Client.Components.Clients.Conflict;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.GDPR.View;
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.Components.Management.Users.Model.View;
using PELDERIX.Components;

namespace PELDERIX.ClientServices.Tests.ClientRecords;

public class ClientRecordsTests : AppTestContext
{
    private int? _clientId;

    private int ClientId => _clientId ??= Store.Add("Clients", new JsonObject { ["irisCode"] = "ACM001", ["name"] = "Acme Pension Trustees" }).Num("id");

    private int AddList(string name) => Store.Add("ContactLists", new JsonObject { ["clientId"] = ClientId, ["name"] = name }).Num("id");

    private int AddMember(int listId, string firstname, string email, int type)
    {
        var contact = Store.Add("Contacts", new JsonObject { ["firstname"] = firstname, ["surname"] = "Smith", ["email"] = email }).Num("id");
        return Store.Add("ContactListMembers", new JsonObject { ["contactListId"] = listId, ["contactId"] = contact, ["emailRecipientTypeId"] = type }).Num("id");
    }

    private static async Task ChooseUser<T>(IRenderedComponent<T> within, string name) where T : class, IComponent
    {
        var dropdown = within.WaitForComponent<FASearchableDropdown<ViewUser.Response>>();
        var user = (await dropdown.Instance.SearchFunc!(name)).Single();
        await dropdown.InvokeAsync(() => dropdown.Instance.ValueChanged.InvokeAsync(user));
    }

    private static string Mailto<T>(IRenderedComponent<T> within) where T : IComponent =>
        within.FindAll("a").Single(a => a.GetAttribute("href")?.StartsWith("mailto:") == true).GetAttribute("href")!;

    [Fact]
    public async Task A_contact_list_is_created_and_shown()
    {
        await SignInAsync("edit.own@company.example");
        var dialogs = Render<MudDialogProvider>();
        var tab = Render<ContactLists>(ps => ps.Add(t => t.ClientId, ClientId));

        Click(tab, "Create");
        dialogs.WaitForAssertion(() => dialogs.Find("input").Change("Trustee board"));
        Click(dialogs, "Create");

        dialogs.WaitForAssertion(() => Assert.Contains("No contacts currently in this Recipient Type", dialogs.Markup));
        Assert.Contains("Trustee board", dialogs.Find(".mud-dialog-title").TextContent);
        tab.WaitForAssertion(() => Assert.Contains("Trustee board", Row(tab, "Trustee board").TextContent));
        Assert.Equal(ClientId, Store.Where("ContactLists", "name", "Trustee board").Single().Num("clientId"));
    }

    [Fact]
    public async Task A_member_added_as_CC_moves_to_BCC()
    {
        await SignInAsync("edit.own@company.example");
        var list = AddList("Trustee board");
        var contact = Store.Add("Contacts", new JsonObject { ["firstname"] = "Ann", ["surname"] = "Archer", ["email"] = "ann@example.com" }).Num("id");
        Store.Find("Clients", ClientId)!["individualReferrerId"] = contact;
        var dialogs = Render<MudDialogProvider>();
        var tab = Render<ContactLists>(ps => ps.Add(t => t.ClientId, ClientId));

        Click(tab, "View");
        Click(dialogs, "CC");
        Click(dialogs, "Add Contact");
        dialogs.WaitForAssertion(() => Row(dialogs, "ann@example.com").QuerySelector("button")!.Click());
        dialogs.WaitForAssertion(() => Assert.Contains("Ann Archer", dialogs.Find(".mud-drop-item").TextContent));
        dialogs.WaitForAssertion(() => Assert.Equal(2, Store.Where("ContactListMembers", "contactListId", list).Single().Num("emailRecipientTypeId")));

        dialogs.Find(".mud-drop-item").TriggerEvent("ondragstart", new DragEventArgs());
        dialogs.Find(".mud-drop-zone[identifier=BCC]").TriggerEvent("ondrop", new DragEventArgs());

        dialogs.WaitForAssertion(() => Assert.Equal(3, Store.Where("ContactListMembers", "contactListId", list).Single().Num("emailRecipientTypeId")));
        Assert.Empty(dialogs.FindAll(".mud-drop-item"));
        Click(dialogs, "BCC");
        dialogs.WaitForAssertion(() => Assert.Contains("Ann Archer", dialogs.Find(".mud-drop-item").TextContent));
    }

    [Fact]
    public async Task Email_gives_the_lists_addresses_and_follows_its_members()
    {
        await SignInAsync("edit.own@company.example");
        var list = AddList("Trustee board");
        AddMember(list, "Ann", "ann@example.com", 1);
        AddMember(list, "Bob", "bob@example.com", 2);
        var cara = AddMember(list, "Cara", "cara@example.com", 3);
        var dialogs = Render<MudDialogProvider>();
        var tab = Render<ContactLists>(ps => ps.Add(t => t.ClientId, ClientId));
        var icon = Render<EmailToIcon>(ps => ps.Add(i => i.ContactListId, list));

        tab.WaitForAssertion(() => Assert.Equal("mailto:ann@example.com?cc=bob@example.com&bcc=cara@example.com", Mailto(tab)));
        icon.WaitForAssertion(() => Assert.Equal("mailto:ann@example.com?cc=bob@example.com&bcc=cara@example.com", Mailto(icon)));

        Click(tab, "View");
        Click(dialogs, "BCC");
        Click(dialogs, "Remove");
        Click(dialogs, "Yes");

        tab.WaitForAssertion(() => Assert.Equal("mailto:ann@example.com?cc=bob@example.com", Mailto(tab)));
        Assert.Null(Store.Find("ContactListMembers", cara));
    }

    [Fact]
    public async Task The_member_search_finds_an_email_with_a_plus()
    {
        await SignInAsync("edit.own@company.example");
        var list = AddList("Trustee board");
        AddMember(list, "Ann", "ann+board@example.com", 1);
        AddMember(list, "Bob", "bob@example.com", 1);
        var dialogs = Render<MudDialogProvider>();
        var tab = Render<ContactLists>(ps => ps.Add(t => t.ClientId, ClientId));

        Click(tab, "View");
        dialogs.WaitForAssertion(() => Assert.Equal(2, dialogs.FindAll(".mud-drop-item").Count));
        dialogs.Find("input").Change("ann+board");

        dialogs.WaitForAssertion(() => Assert.Equal(["Ann Smith"], dialogs.FindAll(".mud-drop-item .flex-grow-1").Select(e => e.TextContent)));
        dialogs.Find("input").Change("nobody");
        dialogs.WaitForAssertion(() => Assert.Empty(dialogs.FindAll(".mud-drop-item")));
        dialogs.Find("input").Change("");
        dialogs.WaitForAssertion(() => Assert.Equal(2, dialogs.FindAll(".mud-drop-item").Count));
    }

    [Fact]
    public async Task A_list_edited_with_no_name_says_so_and_keeps_its_name()
    {
        await SignInAsync("edit.own@company.example");
        var list = AddList("Trustee board");
        var dialogs = Render<MudDialogProvider>();
        var tab = Render<ContactLists>(ps => ps.Add(t => t.ClientId, ClientId));

        Click(tab, "Edit");
        dialogs.WaitForAssertion(() => dialogs.Find("input").Change(""));
        Click(dialogs, "Update");

        dialogs.WaitForAssertion(() => Assert.Contains("Name is required.", dialogs.Markup));
        Assert.Equal("Trustee board", Store.Find("ContactLists", list)!.Str("name"));
    }

    [Fact]
    public async Task A_conflict_is_added_and_removed()
    {
        await SignInAsync("admin@company.example");
        var dialogs = Render<MudDialogProvider>();
        var conflicts = Render<Conflicts>(ps => ps.Add(c => c.ClientId, ClientId));

        Click(conflicts, "Add");
        await ChooseUser(dialogs, "Val");
        Click(dialogs, "Create");

        conflicts.WaitForAssertion(() => Assert.Contains("verifier@company.example", Row(conflicts, "Verifier").TextContent));
        Assert.Equal("u-verifier", Store.Where("Conflicts", "clientId", ClientId).Single().Str("userId"));

        Click(conflicts, "Remove");
        Click(dialogs, "Yes");

        conflicts.WaitForAssertion(() => Assert.DoesNotContain("Verifier", conflicts.Markup));
        Assert.Empty(Store.Table("Conflicts"));
    }

    [Fact]
    public async Task The_next_page_of_conflicts_shows_the_rows_after_the_first_ten()
    {
        await SignInAsync("admin@company.example");
        for (var i = 1; i <= 11; i++)
        {
            Store.Add("Users", new JsonObject { ["id"] = $"u-page{i}", ["firstname"] = "Paged", ["surname"] = $"User{i:00}", ["email"] = $"page{i}@company.example" });
            Store.Add("Conflicts", new JsonObject { ["clientId"] = ClientId, ["userId"] = $"u-page{i}" });
        }
        var conflicts = Render<Conflicts>(ps => ps.Add(c => c.ClientId, ClientId));
        conflicts.WaitForAssertion(() => Assert.Contains("User10", conflicts.Markup));

        conflicts.Find(".mud-table-pagination-actions button:nth-last-child(2)").Click();

        conflicts.WaitForAssertion(() => Assert.Contains("User11", conflicts.Markup));
        Assert.DoesNotContain("User01", conflicts.Markup);
    }

    [Fact]
    public async Task A_team_member_is_added_edited_and_removed()
    {
        await SignInAsync("admin@company.example");
        var dialogs = Render<MudDialogProvider>();
        var team = Render<ClientTeam>(ps => ps.Add(t => t.ClientId, ClientId));

        Click(team, "Add");
        Click(dialogs, "Create");
        dialogs.WaitForAssertion(() => Assert.Contains("Please select a user.", dialogs.Markup));
        await ChooseUser(dialogs, "Ed");
        await Choose(dialogs, "Client role type", 4);
        dialogs.FindAll("input[type=checkbox]")[0].Change(true);
        Click(dialogs, "Create");

        team.WaitForAssertion(() => Assert.Contains("Investment", Row(team, "Editor").TextContent));
        Assert.Contains("edit.own@company.example", Row(team, "Editor").TextContent);

        Click(team, "Edit");
        dialogs.WaitForAssertion(() => Assert.Contains("Update", dialogs.Markup));
        await Choose(dialogs, "Client role type", 3);
        dialogs.FindAll("input[type=checkbox]")[1].Change(true);
        Click(dialogs, "Update");

        team.WaitForAssertion(() => Assert.Contains("Administrator", Row(team, "Editor").TextContent));
        var member = Store.Where("ClientTeams", "userId", "u-edit-own").Single();
        Assert.True(member["isClientOwner"]!.GetValue<bool>() && member["isClientLead"]!.GetValue<bool>());

        Click(team, "Remove");
        Click(dialogs, "Yes");

        team.WaitForAssertion(() => Assert.DoesNotContain("Editor", team.Markup));
        Assert.Empty(Store.Table("ClientTeams"));
    }

    [Fact]
    public async Task A_view_own_user_sees_the_team_but_cannot_change_it()
    {
        await SignInAsync("view.own@company.example");
        Store.Add("ClientTeams", new JsonObject { ["clientId"] = ClientId, ["userId"] = "u-admin", ["clientRoleTypeId"] = 1 });

        var team = Render<ClientTeam>(ps => ps.Add(t => t.ClientId, ClientId));

        team.WaitForAssertion(() => Assert.Contains("Scheme Actuary", Row(team, "Admin").TextContent));
        Assert.DoesNotContain(team.FindAll("button"), b => b.TextContent.Trim() is "Add" or "Edit" or "Remove");
    }

    [Fact]
    public async Task A_GDPR_record_is_created_edited_and_deleted()
    {
        await SignInAsync("edit.own@company.example");
        var board = AddList("Trustee board");
        var breach = AddList("Breach contacts");
        var dialogs = Render<MudDialogProvider>();
        var gdpr = Render<GDPR>(ps => ps.Add(g => g.ClientId, ClientId));

        gdpr.WaitForAssertion(() => Assert.Contains("No GDPR has been setup, add one below.", gdpr.Markup));
        await Choose<GDPR, int?>(gdpr, "Subprocessor contact list:", board);
        await Choose<GDPR, int?>(gdpr, "Breach contact list:", breach);
        Click(gdpr, "Save");

        gdpr.WaitForAssertion(() => Assert.Equal(breach, Store.Where("GDPR", "clientId", ClientId).SingleOrDefault()?.Num("breachNotificationContactListId")));
        gdpr.WaitForAssertion(() => Assert.Contains("Edit", gdpr.Markup));

        Click(gdpr, "Edit");
        gdpr.WaitForAssertion(() => Assert.Contains("Update", gdpr.Markup));
        await Choose<GDPR, int?>(gdpr, "Breach contact list:", board);
        Click(gdpr, "Update");

        gdpr.WaitForAssertion(() => Assert.Equal(board, Store.Where("GDPR", "clientId", ClientId).Single().Num("breachNotificationContactListId")));
        gdpr.WaitForAssertion(() => Assert.DoesNotContain("Breach contacts", gdpr.Markup));

        Click(gdpr, "Delete");
        Click(dialogs, "Yes");

        gdpr.WaitForAssertion(() => Assert.Contains("No GDPR has been setup, add one below.", gdpr.Markup));
        Assert.Empty(Store.Table("GDPR"));
    }
}
