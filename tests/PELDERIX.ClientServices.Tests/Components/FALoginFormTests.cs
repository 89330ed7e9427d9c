/*
 * Renders the login form, types a user name and submits it, then checks the outcome through the
 * markup and the NavigationManager. A name outside the company domain shows the format error and
 * does not navigate. A company name goes to the sign-in route, carrying the name in the history
 * state.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Components;
using PELDERIX.Components;

namespace PELDERIX.ClientServices.Tests.Components;

public class FALoginFormTests : MudTestContext
{
    /// <summary>
    /// Types into the first input and submits the form, then returns the rendered form so callers
    /// can read its markup or the navigation afterwards.
    /// </summary>
    private IRenderedComponent<FALoginForm> SubmitUsername(string username)
    {
        var form = Render<FALoginForm>();
        form.Find("input").Change(username);
        form.Find("form").Submit();
        return form;
    }

    [Fact]
    public void Refuses_a_user_name_outside_the_company_domain()
    {
        var form = SubmitUsername("someone@elsewhere.example");

        Assert.Contains("Username must be in the format username@company.example", form.Markup);
        Assert.DoesNotContain("authentication/login", Services.GetRequiredService<NavigationManager>().Uri);
    }

    [Fact]
    public void Sends_a_company_user_to_the_sign_in_with_the_name_as_hint()
    {
        SubmitUsername("ann@company.example");

        var navigation = Services.GetRequiredService<NavigationManager>();
        Assert.EndsWith("authentication/login", navigation.Uri);
        Assert.Contains("ann@company.example", navigation.HistoryEntryState);
    }
}
