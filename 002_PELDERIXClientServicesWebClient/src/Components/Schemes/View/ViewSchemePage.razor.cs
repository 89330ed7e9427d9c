/*
 * Page for one scheme. Each time its parameters are set, it loads the scheme from the API by the
 * route id. It then records a back-button entry that names the scheme and links to its page.
 */
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.View.Model.View;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.View;

[Authorize(Policy = "IsEnabled")]
[Route("/Schemes/{schemeId}")]
public partial class ViewSchemePage
{
    [Inject] private AuthClient _authClient { get; set; } = null!;
    [Inject] private BackButtonManager BackButtonManager { get; set; } = null!;

    [Parameter] public string SchemeId { get; set; } = null!;

    private ViewScheme.Response? Scheme;

    protected override async Task OnParametersSetAsync()
    {
        await GetSchemeDetails();
        // Runs after the load, so the entry names the loaded scheme. Its link is built from the
        // response's Id, not from the route string.
        BackButtonManager.UpdateBackButtonUrls(new FABackButtonItem($"Scheme - {Scheme!.Name}", $"/Schemes/{Scheme.Id}"));
    }

    protected async Task GetSchemeDetails()
    {
        Scheme = await _authClient.GetFromJsonAsync<ViewScheme.Response>($"api/Scheme/View/V1/{SchemeId}");
        StateHasChanged();
    }
}
