/*
 * Loads one service by the routed id and records it in the back-button history. On each parameter
 * change the details are fetched first, because the back-button entry is built from the loaded
 * name and id.
 */
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.Components.Management.Services.View.Model.View;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Management.Services.View;

[Authorize(Policy = "IsEnabled")]
[Route("/Manage/Services/{serviceId}")]
public partial class ViewService
{
  [Inject]
  private HttpClients.AuthClient authClient { get; set; }
  [Inject]
  private BackButtonManager BackButtonManager { get; set; }

  [Parameter]
  public string ServiceId { get; set; }
  [Parameter]
  public EventCallback UpdateServiceCategoriesTable { get; set; }

  private Model.View.ViewService.Response Service;
  public IDialogReference DialogRef;

  protected override async Task OnParametersSetAsync()
  {
    // Must finish before the next call, which reads Service.Name and Service.Id.
    await GetServiceDetails();
    BackButtonManager.UpdateBackButtonUrls(
        new FABackButtonItem($"Service - {Service.Name}",
        $"/Manage/Services/{Service.Id}"));
  }

  protected async Task GetServiceDetails()
  {
    Service = await authClient.GetFromJsonAsync<Model.View.ViewService.Response>("api/Service/View/V1/" + ServiceId, false);
    // Forces a re-render so the fetched details appear even when this method runs outside the
    // normal lifecycle.
    StateHasChanged();
  }
}
