/*
 * Tests of the app shell: the claims a sign-in produces, refusal of a disabled user, the Manage
 * menu per role, the error page, and the router's not-found content. Each test first signs in as a
 * seeded user, or checks that signing in is refused.
 */
using System.Net;
using System.Security.Claims;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using PELDERIX.ClientServices.Web.Client;
using PELDERIX.ClientServices.Web.Client.Pages;
using PELDERIX.ClientServices.Web.Client.Pages.Shared;
using PELDERIX.Components;

namespace PELDERIX.ClientServices.Tests.Shell;

public class ShellTests : AppTestContext
{
    [Fact]
    public async Task Signing_in_gives_the_IsEnabled_claim_and_the_roles_the_store_holds()
    {
        var user = await SignInAsync("verifier@company.example");

        // IsEnabled holds a boolean's text form, "True", and the role claims must match in exactly
        // this order.
        Assert.Equal("True", user.FindFirst("IsEnabled")?.Value);
        Assert.Equal(["Edit Own", "Client Verifier"], user.FindAll(ClaimTypes.Role).Select(c => c.Value));
    }

    [Fact]
    public async Task A_disabled_user_is_refused()
    {
        // A disabled account does not get a principal at all; sign-in throws an
        // HttpRequestException carrying 423 Locked.
        var refused = await Assert.ThrowsAsync<HttpRequestException>(() => SignInAsync("disabled@company.example"));

        Assert.Equal(HttpStatusCode.Locked, refused.StatusCode);
    }

    /// <summary>
    /// Each role adds one link to the Manage dropdown: Services for edit-own, Users for admin,
    /// Roles for super admin. The links are compared in order against the dropdown's keys.
    /// </summary>
    [Theory]
    [InlineData("edit.own@company.example", new[] { "Services" })]
    [InlineData("admin@company.example", new[] { "Services", "Users" })]
    [InlineData("super.admin@company.example", new[] { "Services", "Users", "Roles" })]
    public async Task The_Manage_menu_grows_with_the_role(string email, string[] links)
    {
        await SignInAsync(email);

        var layout = Render<Layout>(ps => ps.Add(l => l.Body, "<p>body</p>"));

        layout.WaitForAssertion(() => Assert.Equal(links, layout.FindComponent<FANavDropdown>().Instance.DropdownLinks.Keys));
    }

    [Fact]
    public async Task The_error_page_describes_a_404()
    {
        await SignInAsync("admin@company.example");
        // The error page reads the code from the statusCode query, so the URI is set before it is
        // rendered.
        Services.GetRequiredService<NavigationManager>().NavigateTo("error?statusCode=404");

        var page = Render<Error>();

        Assert.Contains("404 Error", page.Markup);
        Assert.Contains("The requested resource could not be found.", page.Markup);
    }

    [Fact]
    public async Task An_unknown_route_shows_the_not_found_message()
    {
        await SignInAsync("admin@company.example");
        Services.GetRequiredService<NavigationManager>().NavigateTo("no/such/page");

        // Rendering App goes through its router, which shows the not-found text for a path that
        // matches no page.
        var app = Render<App>();

        app.WaitForAssertion(() => Assert.Contains("The action/resource you have tried to access does not exist.", app.Markup));
    }
}
