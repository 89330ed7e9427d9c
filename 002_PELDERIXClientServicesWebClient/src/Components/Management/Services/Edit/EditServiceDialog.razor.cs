/*
 * Dialog that loads an existing service by ServiceId into an edit form, validates it on the client
 * and posts the edited model back. Initialization GETs the record, and only when that succeeds
 * does it build the edit context, wire full-form and per-field validation and create the message
 * store. Later methods dereference these without null checks. Submitting runs the client rules,
 * then the POST. A 400 reply swaps in the server's validation messages and leaves the dialog open.
 * Any other status closes the dialog, shows a success snackbar and then awaits ServiceUpdated.
 */
using PELDERIX.ClientServices.Web.Client.Components.Management.Services.Edit.Model;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using PELDERIX.Library.Validation;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.ClientServices.Web.Client.Validation.Services;
using System;

namespace PELDERIX.ClientServices.Web.Client.Components.Management.Services.Edit
{
    [Authorize(Policy = "IsEnabled")]
    public partial class EditServiceDialog : ComponentBase
    {
        private readonly EditServiceValidator _validator = new();
        private ValidationMessageStore? _validationErrors;
        private EditContext? _editContext;
        private EditService.Request? _model;

        [CascadingParameter] private MudDialogInstance _mudDialog { get; set; } = default!;
        [Inject] private AuthClient _authClient { get; set; } = default!;
        [Inject] private ISnackbar _snackbar { get; set; } = default!;
        [Parameter] public EventCallback ServiceUpdated { get; set; }
        /// <summary>
        /// Set by the opening component and used only in the GET route, while the POST carries the
        /// model's own Id.
        /// </summary>
        [Parameter] public int ServiceId { get; set; }

        protected override async Task OnInitializedAsync()
        {
            var response = await _authClient.GetAsync($"api/Service/Edit/V1/{ServiceId}");
            if (response.IsSuccessStatusCode)
            {
                _model = await response.Content.ReadFromJsonAsync<EditService.Request>();
                _editContext = new EditContext(_model!);

                _editContext.OnValidationRequested += ValidateAllAsync;
                _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;

                // The store is tied to this context, so messages added to it show in the form.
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
            var endpoint = "api/Service/Edit/V1";
            // The bound model itself is posted, and since ServiceCategories is a public getter,
            // System.Text.Json serializes it too.
            var response = await _authClient.PostAsJsonAsync(endpoint, _model!);
            // Only 400 is treated as failure, and every other status returns true.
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
            // Returns false when validation messages are present, which skips the POST.
            bool isSuccess = _editContext!.Validate();

            if (isSuccess)
            {
                isSuccess = await RunValidationAndCreateItemAsync();
            }

            if (isSuccess)
            {
                _mudDialog.Close();

                // Here the snackbar is shown before the parent callback is awaited.
                _snackbar.Add("Service successfully updated.", Severity.Success);

                await ServiceUpdated.InvokeAsync();
            }
        }
    }
}
