/*
 * Sidebar for viewing one scheme, guarded by the IsEnabled authorization policy. It opens edit and
 * delete-confirmation dialogs: each open method takes a render fragment from the other partial
 * file and hands it to the dialog service as the DialogContent parameter of an FADialog. Scheme
 * and GetSchemeDetails come from the parent component.
 */
using PELDERIX.ClientServices.Web.Client.Components.AuditTrail;
using PELDERIX.ClientServices.Web.Client.Components.ConfirmationDeleteDialog;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.Edit;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.View;

[Authorize(Policy = "IsEnabled")]
public partial class ViewSchemeSidebar
{
    private bool _isViewOwn;
    [Inject] private ICurrentUserService _currentUser { get; set; }
    [Inject] private IDialogService _dialogService { get; set; }
    [Parameter] public ViewScheme.Response Scheme { get; set; }
    [Parameter] public EventCallback GetSchemeDetails { get; set; }

    protected override void OnInitialized()
    {
        // Read once at initialization, so a change in the user's rights later isn't seen until the
        // component is recreated.
        _isViewOwn = _currentUser.IsViewOwn();
    }
    
    private Task OpenEditSchemeDialog()
    {
        var parameters = new DialogParameters()
        {
            ["DialogContent"] = EditDialogContent(),
        };

        _dialogService.Show<FADialog>("Edit Scheme", parameters);
        
        // Show does not wait for the dialog to close, so this returns a completed task at once.
        return Task.CompletedTask;
    }
    
    private Task OpenAreYouSureDialog()
    {
        // Scheme must be set before this runs. With Id 42, the URI becomes
        // api/Scheme/Delete/V1/42, and Schemes is passed as the page to redirect to.
        var parameters = new DialogParameters()
        {
            ["DialogContent"] = DeleteDialogPopupContent(
                uri: $"api/Scheme/Delete/V1/{Scheme.Id}",
                redirect: "Schemes"
            ),
        };

        _dialogService.Show<FADialog>("Are you sure?", parameters);
        
        return Task.CompletedTask;
    }
}
