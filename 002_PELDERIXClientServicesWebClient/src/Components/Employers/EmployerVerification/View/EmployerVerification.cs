/*
 * Loads one employer's details for a verification view. On initialization it records whether the
 * current user may verify, then fetches the employer by EmployerId. On a success status it
 * replaces the Model parameter with the deserialized response and resets the editable-fields flag.
 * On a failed status Model keeps whatever the parent passed in.
 */
using System.Net.Http.Json;
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerVerification.View;

[Authorize(Policy = "IsEnabled")]
public partial class EmployerVerification : ComponentBase
{
    private bool _showEditableFields;
    [Inject] private AuthClient authClient { get; set; } = null!;

    [Inject] private ICurrentUserService _currentUser { get; set; } = null!;

    [Parameter] public ViewEmployer.Response? Model { get; set; }
    [Parameter] public int EmployerId { get; set; }
    private bool _canVerify;

    protected override async Task OnInitializedAsync()
    {
        _canVerify = _currentUser.CanVerify();
        await ReloadComponentAsync();
    }

    private async Task ReloadComponentAsync()
    {
        // EmployerId must already be set by the parent, because it forms the route segment; an
        // unset id of 0 still sends a request.
        var response = await authClient.GetAsync($"api/Employer/View/V1/{EmployerId}");
        if (response.IsSuccessStatusCode)
        {
            var requestModel = await response.Content.ReadFromJsonAsync<ViewEmployer.Response>();
            Model = requestModel;

            _showEditableFields = false;
        }
    }
}
