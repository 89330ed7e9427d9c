/*
 * Fetches one scheme from the scheme view API by SchemeId and keeps it in Model for display. On
 * initialization it first records whether the current user may verify, then loads the scheme.
 */
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.SchemeVerification.Edit;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.View.Model.View;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.SchemeVerification.View;

[Authorize(Policy = "IsEnabled")]
public partial class SchemeVerification : ComponentBase
{
    
    private bool _showEditableFields;
    private bool _canVerify;
    
    [Parameter]
    public ViewScheme.Response? Model { get; set; }
    
    [Parameter]
    public int SchemeId { get; set; }

    [Inject]
    private AuthClient authClient { get; set; } = null!;
    
    [Inject]
    private ICurrentUserService _currentUser { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        // The permission is read once here, so a change to the user's rights shows only after the
        // component is initialized again.
        _canVerify = _currentUser.CanVerify();
        
        await ReloadComponentAsync();
    }

    private async Task ReloadComponentAsync()
    {
        string url = $"api/Scheme/View/V1/{SchemeId}";

        var httpReturn = await authClient.GetAsync(url);

        // On a non-success status, Model keeps whatever value the parent passed in, and the edit
        // fields flag stays as it was.
        if (httpReturn.IsSuccessStatusCode)
        {
            var result = await httpReturn.Content.ReadFromJsonAsync<ViewScheme.Response>();
            Model = result;

            // A successful reload always returns the view to read-only mode.
            _showEditableFields = false;
        }
    }
}
