/*
 * Code-behind for a dialog that loads one user, identified by the UserId parameter, over the
 * injected auth HTTP client during initialization and keeps the result in _model.
 */
using PELDERIX.ClientServices.Web.Client.Components.Management.Users.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Management.Users.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System.Net.Http.Json;

namespace PELDERIX.ClientServices.Web.Client.Components.Management.Users;

[Authorize(Policy = "IsEnabled")]
public partial class ViewUserDialog : ComponentBase
{
    [Inject]
    private AuthClient authClient { get; set; } = null!;
    [Inject]
    private NavigationManager _navigationManager { set; get; } = null!;

    [Parameter]
    public string UserId { get; set; } = null!;

    /// <summary>
    /// Null until the request completes, and also stays null if the response body is JSON null.
    /// </summary>
    private ViewUser.Response? _model;

    protected override async Task OnInitializedAsync()
    {
        // With UserId "42", this requests api/User/View/V1/42; a non-success status makes
        // GetFromJsonAsync throw.
        _model = await authClient.GetFromJsonAsync<ViewUser.Response>("api/User/View/V1/" + UserId);
    }
}
