/*
 * Loads one employer's editable details from the API when the component initializes, wraps them in
 * a form EditContext, and on submit posts the edited model back to the API. Validation runs in two
 * stages: first on the client through the validator wired to the context's validation-requested
 * and field-changed events, then on the server, whose non-OK reply is turned into messages on the
 * same context. A successful save shows a success snackbar and raises EmployerVerificationUpdated
 * for the parent.
 */
using System.Net.Http.Json;
using System.Threading.Tasks;
using PELDERIX.ClientServices.Web.Client.Components.Employers.Edit;
using PELDERIX.ClientServices.Web.Client.Components.Employers.Edit.Model;
using ViewEmployer = PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View.ViewEmployer;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Library.Abstracts;
using PELDERIX.Library.Validation;
using MudBlazor;
using FluentValidation;
using PELDERIX.Components.Utilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Authorization;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerVerification.Edit
{
    [Authorize(Policy = "IsEnabled")]
    public partial class EditEmployerVerification : ComponentBase
    {
        private readonly EditEmployerValidator _validator = new();
        /// <summary>
        /// Null until the initial GET succeeds; later methods dereference it with ! and so require
        /// that load to have happened.
        /// </summary>
        private EditContext? _editContext;
        private ValidationMessageStore? _validationErrors;
        private EditEmployer.Request? _model;
        private bool _canVerify;

        [Inject] private AuthClient _authClient { get; set; } = default!;
        [Inject] private ISnackbar _snackbar { get; set; } = default!;
        [Inject] private ICurrentUserService _currentUser { get; set; } = default!;

        [Parameter] public EventCallback EmployerVerificationUpdated { get; set; }
        [Parameter] public int EmployerId { get; set; }
        [Parameter] public ViewEmployer.Response? Employer { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Evaluated once at initialization and not refreshed afterwards.
            _canVerify = _currentUser.CanVerify();
            var firmObjectResponse = await _authClient.GetAsync($"api/Employer/Edit/V1/{EmployerId}");
            if (firmObjectResponse.IsSuccessStatusCode)
            {
                var employerDetails = await firmObjectResponse.Content.ReadFromJsonAsync<EditEmployer.Request>();
                _model = employerDetails!;
                _editContext = new EditContext(_model);
                // Validate() in SubmitAsync raises this event, so the whole validator runs; field
                // edits below validate only the changed field.
                _editContext.OnValidationRequested += ValidateAllAsync;
                _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;
                _validationErrors = new(_editContext);
            }
        }


        /// <summary>
        /// Declared async void to fit the EditContext event delegate signature.
        /// </summary>
        private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
        {
            // The message store exists only after a successful load, so this guard skips
            // validation when nothing was loaded.
            if (_validationErrors != null) await FrontEndValidation.Run(_validationErrors, _validator, _model!, _editContext!);
        }

        private async void ValidateTheCurrentFieldAsync(object? sender, FieldChangedEventArgs args)
        {
            if (_validationErrors != null) await FrontEndValidation.RunForProperty(_validationErrors, _validator, _model!, _editContext!, args.FieldIdentifier);
        }

        private async Task<bool> RunValidationAndEditItemAsync()
        {
            // Copies the route parameter onto the model so the posted payload targets this
            // employer whatever Id the GET returned.
            _model!.Id = EmployerId;
            var data = _model.Regenerate();
            var response = await _authClient.PostAsJsonAsync(
                "api/Employer/Edit/V1",
                data);

            // Only 200 counts as success; any other status, including other 2xx codes, is handled
            // as a validation failure.
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                // Replaces the message store with one built from the response, then re-renders the
                // messages.
                _validationErrors = await response.GetValidationErrorsAsync(_editContext!, _model!);
                _editContext!.NotifyValidationStateChanged();
                return false;
            }

            return true;
        }

        private async Task SubmitAsync()
        {
            // The server is called only when client validation passes; if Validate() returns
            // false, no POST is sent and no snackbar appears.
            var result = _editContext!.Validate();
            if (result)
            {
                result = await RunValidationAndEditItemAsync();
            }

            if (result)
            {
                _snackbar.Add("Employer successfully edited!", MudBlazor.Severity.Success);
                await EmployerVerificationUpdated.InvokeAsync();
            }
        }
    }
}
