/*
 * Backs the page for one contact, whose id comes from the route. It fetches that contact from the
 * API and, once it arrives, builds the Employers, Schemes, Contact Lists and Referrals tabs and
 * points the back button at this contact. If the request fails, the user goes to the error page
 * with the status code, Contact stays null and no tabs are built.
 */
using PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace PELDERIX.ClientServices.Web.Client.Components.Contacts.View;

[Authorize(Policy = "IsEnabled")]
[Route("/Contacts/{contactId}")]
public partial class ViewContactPage
{
    [Inject] private AuthClient _authClient { get; set; } = null!;

    [Inject] private NavigationManager _navigationManager { get; set; } = null!;

    [Inject] private BackButtonManager _backButtonManager { get; set; } = null!;

    [Parameter] public string ContactId { get; set; } = null!;

    private readonly List<FATabView> _tabs = new();

    private ViewContact.Response? Contact;

    protected override async Task OnParametersSetAsync()
    {
        // Reset first, so the page renders without the previous contact during the await. It also
        // makes a failed or empty load leave Contact null, which stops the tab setup below.
        Contact = null;
        await GetContactDetails();

        if (Contact == null)
            return;

        // This runs on every parameter change, for example moving to another contact id. Without
        // the clear, each run would add four more tabs.
        _tabs.Clear();
        _tabs.Add(new FATabView { Content = EmployersTab(), Name = "Employers", Id = Guid.NewGuid() });
        _tabs.Add(new FATabView { Content = SchemesTab(), Name = "Schemes", Id = Guid.NewGuid() });
        _tabs.Add(new FATabView { Content = ContactListsTab(), Name = "Contact Lists", Id = Guid.NewGuid() });
        _tabs.Add(new FATabView { Content = ReferralsTab(), Name = "Referrals", Id = Guid.NewGuid() });

        _backButtonManager.UpdateBackButtonUrls(new FABackButtonItem("Contact - " + Contact.Fullname, $"/Contacts/{Contact.Id}"));
    }

    protected async Task GetContactDetails()
    {
        var response = await _authClient.GetAsync($"api/Contact/View/V1/{ContactId}", true);

        if (response.IsSuccessStatusCode)
        {
            Contact = await response.Content.ReadFromJsonAsync<ViewContact.Response>();
        }
        else
        {
            // For example, a 404 goes to error?statusCode=404. The navigation stays client-side
            // (no forced reload) and adds a history entry rather than replacing this one.
            _navigationManager.NavigateTo($"error?statusCode={(int)response.StatusCode}", false, false);
        }
    }
}
