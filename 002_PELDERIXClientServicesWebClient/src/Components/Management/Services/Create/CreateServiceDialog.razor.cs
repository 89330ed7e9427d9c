/*
 * Dialog component that loads a blank service-creation form from the server, validates it on the
 * client as fields change and on submit, then posts it back. On initialization a GET fills the
 * model, and only when that succeeds are the edit context, its two validation handlers and the
 * message store set up, so every later method assumes that GET succeeded. Submitting runs the
 * client rules first, then the POST. A 400 reply replaces the message store with server errors and
 * keeps the dialog open. Any other status closes the dialog, awaits the parent's table reload
 * callback and shows a success snackbar.
 */
using PELDERIX.ClientServices.Web.Client.Components.Management.Services.Create.Model;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;

namespace PELDERIX.ClientServices.Web.Client.Components.Management.Services.Create
{
    [Authorize(Policy = "IsEnabled")]
    public partial class CreateServiceDialog : ComponentBase
    {
        /// <summary>
        /// One validator instance serves both the full-form check and each single-field check.
        /// </summary>
        private readonly CreateServiceValidator _validator = new();
        /// <summary>
        /// Stays null until the initial GET succeeds, and is replaced by the server's messages
        /// after a 400 reply.
        /// </summary>
        private ValidationMessageStore? _validationErrors;
        private EditContext? _editContext;
        private CreateService.Request? _model;

        [CascadingParameter] private MudDialogInstance _mudDialog { get; set; } = default!;
        [Inject] private AuthClient _authClient { get; set; } = default!;
        [Inject] private ISnackbar _snackbar { get; set; } = default!;
        [Parameter] public EventCallback ReloadTable { get; set; }

        protected override async Task OnInitializedAsync()
        {
            var response = await _authClient.GetAsync("api/Service/Create/V1");
            if (response.IsSuccessStatusCode)
            {
                _model = await response.Content.ReadFromJsonAsync<CreateService.Request>();
                _editContext = new EditContext(_model!);

                // EditContext.Validate raises this event, so a submit checks every rule.
                _editContext.OnValidationRequested += ValidateAllAsync;
                // Each edited field rechecks only its own property.
                _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;

                _validationErrors = new ValidationMessageStore(_editContext);
            }
        }

        private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
        {
            await FrontEndValidation.Run(_validationErrors!, _validator, _model!, _editContext!);
        }

        private async void ValidateTheCurrentFieldAsync(object? sender, FieldChangedEventArgs args)
        {
            await FrontEndValidation.RunForProperty(_validationErrors!, _validator, _model!, _editContext!, args.FieldIdentifier);
        }

        private async Task<bool> RunValidationAndCreateItemAsync()
        {
            // Posts a fresh copy holding the three form values rather than the bound instance.
            var modelToCreate = _model!.Regenerate();
            var endpoint = "api/Service/Create/V1";
            var response = await _authClient.PostAsJsonAsync(endpoint, modelToCreate);
            // Only 400 is treated as failure, and any other status code returns true.
            if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
            {
                _validationErrors = await response.GetValidationErrorsAsync(_editContext!, _model!);
                _editContext!.NotifyValidationStateChanged();
                return false;
            }
            return true;
        }

        private async Task SubmitAsync()
        {
            // EditContext.Validate returns false when the context holds validation messages, and
            // that skips the POST.
            bool isSuccess = _editContext!.Validate();

            if (isSuccess)
            {
                isSuccess = await RunValidationAndCreateItemAsync();
            }

            if (isSuccess)
            {
                // The dialog closes before the reload is awaited, so the table refresh happens
                // after it is dismissed.
                _mudDialog.Close();

                await ReloadTable.InvokeAsync();

                _snackbar.Add("Service successfully created!", Severity.Success);
            }
        }
    }
}
