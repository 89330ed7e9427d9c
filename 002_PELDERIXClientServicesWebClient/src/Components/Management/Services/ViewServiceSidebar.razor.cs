/*
 * Shows a sidebar for one service with dialogs for editing or deleting it. The super-admin flag is
 * read once at initialization. Each dialog is an FADialog given a DialogContent fragment, and the
 * delete fragment is built from the service's delete endpoint and the list page.
 */
using PELDERIX.ClientServices.Web.Client.Components.Management.Services.Edit;
using PELDERIX.ClientServices.Web.Client.Components.Management.Services.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Management.Services;

[Authorize(Policy = "IsEnabled")]
public partial class ViewServiceSidebar
{
  [Inject]
  private ICurrentUserService _currentUser { get; set; }
  [Inject]
  private IDialogService _dialogService { get; set; }

  [Parameter]
  public ViewService.Response Service { get; set; }

  [Parameter]
  public EventCallback GetServiceDetails { get; set; }

  private bool _isSuperAdmin;

  protected override void OnInitialized()
  {
    // Read once, so a role change after the component starts is not picked up.
    _isSuperAdmin = _currentUser.IsSuperAdmin();
  }

  private Task OpenEditServiceDialog()
  {
    var parameters = new DialogParameters
    {
      ["DialogContent"] = EditServiceDialogContent()
    };
    // The dialog is not awaited, so this returns as soon as it is shown.
    _dialogService.Show<FADialog>("Edit Service", parameters);
    return Task.CompletedTask;
  }

  private Task OpenAreYouSureDialog()
  {
    // Service must already be set, since its Id forms the delete URL.
    var parameters = new DialogParameters
    {
      ["DialogContent"] = DeleteDialogPopupContent(
            $"api/Service/Delete/V1/{Service.Id}",
            "/manage/services")
    };
    _dialogService.Show<FADialog>("Are you sure?", parameters);
    return Task.CompletedTask;
  }
}
