/*
 * bUnit tests of the management pages for services, users and roles, run against the store the
 * shared test context exposes. Each test signs in as a user whose role fits the page, renders the
 * page and, when dialogs open, a MudDialogProvider. It then drives inputs and buttons and checks
 * either the rendered table or the store rows. Checks that depend on asynchronous loads or saves
 * go through WaitForAssertion, which retries until they pass or time out.
 */
using System.Net;
using System.Security.Claims;
using System.Text.Json.Nodes;
using ClientServicesApi.Api;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using PELDERIX.ClientServices.Web.Client.Components.Management.Services;
using PELDERIX.ClientServices.Web.Client.Components.Management.Services.Clients;
using PELDERIX.ClientServices.Web.Client.Components.Management.Services.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Pages;
using PELDERIX.Components;

namespace PELDERIX.ClientServices.Tests.Manage;

public class ManageTests : AppTestContext
{
    /// <summary>
    /// Reads a column through the data-label attribute on each table cell, trimming the text and
    /// keeping row order. The label goes into the selector unquoted, so it must be a single word.
    /// </summary>
    private static string[] Column(IRenderedComponent<IComponent> page, string label) =>
        page.FindAll($"td[data-label={label}]").Select(td => td.TextContent.Trim()).ToArray();

    [Fact]
    public async Task The_services_list_filters_by_category()
    {
        await SignInAsync("edit.own@company.example");
        var page = Render<ManageServices>();
        // Five services are expected before filtering; choosing category 5 must narrow them to the
        // one service in it.
        page.WaitForAssertion(() => Assert.Equal(5, Column(page, "Name").Length));

        await Choose(page, "Service category", 5);

        page.WaitForAssertion(() => Assert.Equal(["Investment advice"], Column(page, "Name")));
    }

    [Fact]
    public async Task A_service_is_created_edited_and_deleted()
    {
        await SignInAsync("super.admin@company.example");
        // The dialog provider is rendered before the page, so the dialog the button opens has
        // somewhere to appear. Its inputs are found by position: name first, description second.
        var dialogs = Render<MudDialogProvider>();
        Render<ManageServices>().Find("button:contains('Create Service')").Click();
        dialogs.WaitForElement("input");
        dialogs.FindAll("input")[0].Change("Buy-out advice");
        dialogs.FindAll("input")[1].Change("Insuring the scheme");
        await Choose(dialogs, "Service category", 5);
        dialogs.Find("button:contains('Create')").Click();
        dialogs.WaitForAssertion(() => Assert.Contains(Store.Table("Services"), s => s.Str("name") == "Buy-out advice"));
        // The new row is read back so its id can be handed to the sidebar.
        var service = Store.Table("Services").Single(s => s.Str("name") == "Buy-out advice");

        // The sidebar is rendered directly with a response built from the stored row; CanBeDeleted
        // is set true for the delete step at the end.
        var sidebar = Render<ViewServiceSidebar>(ps => ps.Add(s => s.Service, new ViewService.Response
        {
            Id = service.Num("id"), Name = "Buy-out advice", Description = "Insuring the scheme", ServiceCategoryId = 5, CanBeDeleted = true
        }));
        sidebar.Find("button:contains('Edit')").Click();
        dialogs.WaitForAssertion(() => Assert.Equal("Buy-out advice", dialogs.Find("input").GetAttribute("value")));
        dialogs.Find("input").Change("Buy-in and buy-out advice");
        dialogs.WaitForElement("button:contains('Update')").Click();
        // This reads the same JsonObject taken before the edit, so it passes only if the update
        // changes that row in place.
        dialogs.WaitForAssertion(() => Assert.Equal("Buy-in and buy-out advice", service.Str("name")));

        sidebar.Find("button:contains('Delete')").Click();
        dialogs.WaitForElement("button:contains('Yes')").Click();
        // After Yes is confirmed, that exact row object must be gone from the table.
        dialogs.WaitForAssertion(() => Assert.DoesNotContain(service, Store.Table("Services")));
    }

    [Fact]
    public async Task A_service_shows_the_clients_it_is_provided_to()
    {
        await SignInAsync("admin@company.example");
        // A client is added and linked to service 4 by a ClientServices row, so the clients view
        // for service 4 should list exactly that client by name.
        var client = Store.Add("Clients", new JsonObject { ["irisCode"] = "ACM001", ["name"] = "Acme", ["clientStatusId"] = 1, ["officeId"] = 1, ["sourceId"] = 1 });
        Store.Add("ClientServices", new JsonObject { ["clientId"] = client.Num("id"), ["serviceId"] = 4 });

        var clients = Render<ServiceClients>(ps => ps.Add(c => c.ServiceId, 4));

        clients.WaitForAssertion(() => Assert.Equal(["Acme"], Column(clients, "Name")));
    }

    [Fact]
    public async Task A_user_created_with_a_role_signs_in_with_that_role()
    {
        await SignInAsync("admin@company.example");
        var dialogs = Render<MudDialogProvider>();
        Render<ManageUsers>().Find("button:contains('Create User')").Click();
        dialogs.WaitForElement("input");
        dialogs.FindAll("input")[0].Change("Nina");
        dialogs.FindAll("input")[1].Change("New");
        dialogs.FindAll("input")[2].Change("nina.new@company.example");
        // The role is chosen by its value "view-own", while the claim seen after sign-in carries
        // the name "View Own".
        await Choose(dialogs, "Role", "view-own");
        dialogs.Find("button:contains('Create')").Click();
        dialogs.WaitForAssertion(() => Assert.Contains(Store.Table("Users"), u => u.Str("email") == "nina.new@company.example"));

        // Signing in as the newly created user shows that the stored user and its role link are
        // enough to build its claims.
        var nina = await SignInAsync("nina.new@company.example");

        Assert.Equal(["View Own"], nina.FindAll(ClaimTypes.Role).Select(c => c.Value));
    }

    [Fact]
    public async Task A_user_deleted_on_the_users_page_is_disabled_and_refused()
    {
        await SignInAsync("admin@company.example");
        var dialogs = Render<MudDialogProvider>();
        var page = Render<ManageUsers>();
        // The third button in the user's row deletes. The click sits inside WaitForAssertion so it
        // is retried until the table has loaded that row.
        page.WaitForAssertion(() => page.FindAll("tr").Single(tr => tr.TextContent.Contains("view.own@company.example")).QuerySelectorAll("button")[2].Click());
        dialogs.WaitForElement("button:contains('Yes')").Click();
        // The row stays in the list marked Disabled instead of being removed. The later sign-in
        // fails with an HttpRequestException whose status is 423 Locked.
        page.WaitForAssertion(() => Assert.Contains("Disabled", page.FindAll("tr").Single(tr => tr.TextContent.Contains("view.own@company.example")).TextContent));

        var refused = await Assert.ThrowsAsync<HttpRequestException>(() => SignInAsync("view.own@company.example"));

        Assert.Equal(HttpStatusCode.Locked, refused.StatusCode);
    }

    [Fact]
    public async Task A_role_is_created_edited_and_deleted()
    {
        await SignInAsync("super.admin@company.example");
        var dialogs = Render<MudDialogProvider>();
        var page = Render<ManageRoles>();
        page.Find("button:contains('Create Role')").Click();
        dialogs.WaitForElement("input");
        dialogs.FindAll("input").First().Change("Reviewer");
        dialogs.FindAll("input").Last().Change("Reviews work.");
        dialogs.Find("button:contains('Create')").Click();
        page.WaitForAssertion(() => Assert.Contains("Reviewer", Column(page, "Name")));

        // In a role row, the first button opens the edit dialog and the second deletes. In the
        // form, the first input is the name and the last is the description.
        page.FindAll("tr").Single(tr => tr.TextContent.Contains("Reviewer")).QuerySelector("button")!.Click();
        dialogs.WaitForAssertion(() => Assert.Equal("Reviewer", dialogs.FindAll("input").First().GetAttribute("value")));
        dialogs.FindAll("input").First().Change("Senior Reviewer");
        dialogs.WaitForElement("button:contains('Update')").Click();
        page.WaitForAssertion(() => Assert.Contains("Senior Reviewer", Column(page, "Name")));

        page.FindAll("tr").Single(tr => tr.TextContent.Contains("Senior Reviewer")).QuerySelectorAll("button")[1].Click();
        dialogs.WaitForElement("button:contains('Yes')").Click();
        page.WaitForAssertion(() => Assert.DoesNotContain("Senior Reviewer", Column(page, "Name")));
    }
}
