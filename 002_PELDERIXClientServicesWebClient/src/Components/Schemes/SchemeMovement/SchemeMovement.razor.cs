/*
 * Component that fetches the movement history for its SchemeId parameter once, on initialisation,
 * and keeps the result in _model for the markup to render.
 */
using PELDERIX.ClientServices.Web.Client.Components.Schemes.SchemeMovement.Model.View;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.SchemeMovement
{
    [Authorize(Policy = "IsEnabled")]
    public partial class SchemeMovement
    {
        [Parameter]
        public int SchemeId { get; set; }

        [Inject]
        private AuthClient _authClient { get; set; } = null!;

        /// <summary>
        /// Stays null when the request fails or the body is empty, so the markup must handle a
        /// missing model.
        /// </summary>
        private ViewSchemeMovement.Response? _model;

        protected override async Task OnInitializedAsync()
        {
            var response = await _authClient.GetAsync($"api/SchemeMovement/ViewBySchemeId/V1/{SchemeId}");
            var jsonString = await response.Content.ReadAsStringAsync();
            // The body is read as text first so that an empty success response is skipped instead
            // of being parsed as JSON, which would throw.
            if (response.IsSuccessStatusCode && !string.IsNullOrEmpty(jsonString))
            {
                var model = await response.Content.ReadFromJsonAsync<ViewSchemeMovement.Response>();
                _model = model;
            }
        }
    }
}
