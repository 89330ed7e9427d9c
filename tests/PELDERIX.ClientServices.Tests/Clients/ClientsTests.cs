/*
 * Component tests for the clients list page, the create-client dialog and the client sidebar's
 * edit and delete actions. Each test signs in as a user, seeds rows through Store, renders the
 * page or sidebar next to a MudDialogProvider, and checks what ends up in the Clients table.
 * Store.Find and Store.Table are read after the UI acts, so the assertions wait with
 * WaitForAssertion until the change arrives.
 */
using System.Text.Json.Nodes;
using ClientServicesApi.Api;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using PELDERIX.ClientServices.Web.Client.Components.Clients;
using PELDERIX.ClientServices.Web.Client.Components.Clients.View.Model.View;
using PELDERIX.Components;
using ClientsPage = PELDERIX.ClientServices.Web.Client.Pages.Clients;

namespace PELDERIX.ClientServices.Tests.Clients;

public class ClientsTests : AppTestContext
{
    /// <summary>
    /// Seeds a client on office 1 and source 1 with isVerified false; statusId defaults to 1.
    /// </summary>
    private JsonObject AddClient(string irisCode, string name, int statusId = 1) =>
        Store.Add("Clients", new JsonObject { ["irisCode"] = irisCode, ["name"] = name, ["clientStatusId"] = statusId, ["officeId"] = 1, ["sourceId"] = 1, ["isVerified"] = false });

    private IRenderedComponent<MudDialogProvider> OpenClientsCreateDialog()
    {
        // The provider is rendered before the page so that the create dialog has a host to appear
        // in.
        var dialogs = Render<MudDialogProvider>();
        Render<ClientsPage>().Find("button:contains('Create Client')").Click();
        dialogs.WaitForAssertion(() => dialogs.Find("input"));
        return dialogs;
    }

    private async Task FillCreateDialog(IRenderedComponent<MudDialogProvider> dialogs, string name, string irisCode)
    {
        // The fields are found by position: the first input is the name and the second is the Iris
        // code.
        dialogs.FindAll("input")[0].Change(name);
        dialogs.FindAll("input")[1].Change(irisCode);
        await Choose(dialogs, "Client Status", 1);
        await Choose(dialogs, "Office", 2);
        await Choose(dialogs, "Source", 1);
        // The click is not awaited for its effect; callers wait on the store or the markup
        // instead.
        dialogs.Find("button:contains('Create')").Click();
    }

    [Fact]
    public async Task The_list_shows_the_users_clients_filtered_by_status()
    {
        await SignInAsync("admin@company.example");
        // The loop links only Acme and Oldco to the user "u-admin" through ClientTeams; "Not mine"
        // gets no team row.
        foreach (var client in new[] { AddClient("ACM001", "Acme"), AddClient("OLD001", "Oldco", statusId: 2), AddClient("OTH001", "Not mine") })
        {
            if (client.Str("name") != "Not mine")
            {
                Store.Add("ClientTeams", new JsonObject { ["clientId"] = client["id"]!.GetValue<int>(), ["userId"] = "u-admin" });
            }
        }

        var page = Render<ClientsPage>();
        // With status 1 only Acme shows: Oldco has status 2 and "Not mine" is not on the user's
        // team.
        page.WaitForAssertion(() => Assert.Equal(["Acme"], page.FindAll("td[data-label=Name]").Select(td => td.TextContent)));

        await Choose(page, "Client Status", 2);
        page.WaitForAssertion(() => Assert.Equal(["Oldco"], page.FindAll("td[data-label=Name]").Select(td => td.TextContent)));

        await Choose(page, "Clients", 1);
        await Choose(page, "Client Status", 0);
        // With "Clients" set to 1 and status 0, all three rows are expected, including the client
        // outside the user's team.
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll("td[data-label=Name]").Count));
    }

    [Fact]
    public async Task A_client_is_created()
    {
        await SignInAsync("admin@company.example");
        var dialogs = OpenClientsCreateDialog();

        await FillCreateDialog(dialogs, "Acme Pension Trustees", "ACM001");

        dialogs.WaitForAssertion(() => Assert.Contains(Store.Table("Clients"), c => c.Str("irisCode") == "ACM001" && c.Str("name") == "Acme Pension Trustees" && c.Num("officeId") == 2));
        // The dialog counts as closed once it has no inputs left.
        dialogs.WaitForAssertion(() => Assert.Empty(dialogs.FindAll("input")));
    }

    [Fact]
    public async Task A_duplicate_Iris_code_comes_back_on_the_Iris_code_field()
    {
        await SignInAsync("admin@company.example");
        AddClient("ACM001", "Acme");
        var dialogs = OpenClientsCreateDialog();

        // Lower case "acm001" must still clash with the stored "ACM001".
        await FillCreateDialog(dialogs, "Another Acme", "acm001");

        // The error is read from the helper text of the one input control whose text contains
        // "Iris Code".
        dialogs.WaitForAssertion(() => Assert.Equal("A client with this Iris code already exists.",
            dialogs.FindAll(".mud-input-control").Single(c => c.TextContent.Contains("Iris Code")).QuerySelector(".mud-input-helper-text")?.TextContent));
        Assert.Single(Store.Table("Clients"));
    }

    /// <summary>
    /// Builds the sidebar's Response from the seeded row, so the sidebar renders without loading
    /// the client itself.
    /// </summary>
    private IRenderedComponent<ViewClientSidebar> RenderSidebar(JsonObject client) =>
        Render<ViewClientSidebar>(ps => ps.Add(s => s.Client, new ViewClient.Response
        {
            Id = client.Num("id"), IrisCode = client.Str("irisCode")!, Name = client.Str("name")!, ClientStatusId = 1, OfficeId = 1, SourceId = 1
        }));

    [Fact]
    public async Task Edit_changes_the_name()
    {
        await SignInAsync("admin@company.example");
        var client = AddClient("ACM001", "Acme");
        var dialogs = Render<MudDialogProvider>();

        RenderSidebar(client).Find("button:contains('Edit')").Click();
        dialogs.WaitForAssertion(() => dialogs.Find("input"));
        dialogs.FindAll("input")[0].Change("Acme Holdings");
        dialogs.WaitForElement("button:contains('Update')").Click();

        // The stored row is looked up again by id to check that the new name was saved.
        dialogs.WaitForAssertion(() => Assert.Equal("Acme Holdings", Store.Find("Clients", client["id"])!.Str("name")));
    }

    [Fact]
    public async Task A_super_admin_deletes_a_client_and_goes_back_to_the_list()
    {
        // Deleting is run as the super admin user; after the delete the app should navigate to a
        // URI ending in "/Clients".
        await SignInAsync("super.admin@company.example");
        var client = AddClient("ACM001", "Acme");
        var dialogs = Render<MudDialogProvider>();

        RenderSidebar(client).Find("button:contains('Delete')").Click();
        dialogs.WaitForElement("button:contains('Yes')").Click();

        dialogs.WaitForAssertion(() => Assert.EndsWith("/Clients", Services.GetRequiredService<NavigationManager>().Uri));
        Assert.Empty(Store.Table("Clients"));
    }
}
