/*
 * Loads a client's GDPR settings from the view endpoint and offers a confirmation dialog for
 * deleting them. On start it records whether the current user is limited to viewing their own
 * data, then fetches the settings. A successful response replaces the model and hides the editable
 * fields. A failed response leaves the model as it was, which is still null after a failed first
 * load. This component does not delete anything itself; it passes content built from the delete
 * endpoint address to the dialog.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Clients.GDPR.View;

using System.Net.Http.Json;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using MudBlazor;
using PELDERIX.ClientServices.Web.Client.Components;
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.Components.Clients;
using PELDERIX.ClientServices.Web.Client.Components.Clients.GDPR.Create;
using PELDERIX.ClientServices.Web.Client.Components.Clients.GDPR.Edit;
using static PELDERIX.ClientServices.Web.Client.Components.Clients.GDPR.View.Model.ViewGDPR;

[Authorize(Policy = "IsEnabled")]
public partial class GDPR : ComponentBase
{
    /// <summary>
    /// Injected services start as null! and are set by the framework before OnInitializedAsync
    /// runs.
    /// </summary>
    [Inject] private IDialogService _dialogService { get; set; } = null!;
    [Inject] private ICurrentUserService _currentUser { get; set; } = null!;
    [Inject] private AuthClient authClient { get; set; } = null!;
    [Parameter] public int ClientId { get; set; }
    private Response _model = null!;
    private bool _showEditableFields;
    private bool _isViewOwn;

    protected override async Task OnInitializedAsync()
    {
        _isViewOwn = _currentUser.IsViewOwn();
        await ReloadComponentAsync();
    }

    private async Task ReloadComponentAsync()
    {
        var response = await authClient.GetAsync($"api/GDPR/View/V1/{ClientId}");
        if (response.IsSuccessStatusCode)
        {
            var data = await response.Content.ReadFromJsonAsync<Response>();
            // The null-forgiving operator only silences the compiler, so a JSON body of null would
            // still store null here.
            _model = data!;
            _showEditableFields = false;
        }
    }

    private Task OpenAreYouSureFormDialog()
    {
        var parameters = new DialogParameters();
        parameters["DialogContent"] = DeleteDialogPopupContent($"api/GDPR/Delete/V1/{ClientId}");
        _dialogService.Show<FADialog>("Are you sure?", parameters);

        // Show is not awaited, so this returns at once while the dialog stays open.
        return Task.CompletedTask;
    }
}
