/*
 * Runs a dialog that lists employers from the server, page by page with search, so one can be
 * linked to a client. `ServerReloadAsync` feeds the table, and `OnSearch` and `ReloadCreateTable`
 * refresh it. Both create paths fill the shared `_model` with `ClientId` and the chosen employer,
 * then POST it. A BadRequest reply is turned into field messages on `_editContext`. On success
 * they show a snackbar and invoke the parent's `ReloadTable` callback.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientEmployers.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Extensions.CustomMudBlazor.Table;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using System.Net;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientEmployers.Create
{
    [Authorize(Policy = "IsEnabled")]
    public partial class CreateClientEmployerDialog
    {
        private readonly CreateClientEmployerValidator _validator = new();
        private readonly CreateClientEmployer.Request _model = new();
        /// <summary>
        /// Bound to `_editContext` in `OnInitializedAsync`. It is replaced by the store built from
        /// a server BadRequest reply.
        /// </summary>
        private ValidationMessageStore _validationErrors = default!;
        private EditContext _editContext = default!;
        /// <summary>
        /// Stays `default!` until assigned, so `ReloadCreateTable` must not run before the table
        /// exists.
        /// </summary>
        private FAServerTable<ViewEmployer.Response> _table = default!;

        [CascadingParameter]
        private MudDialogInstance _mudDialog { get; set; } = default!;

        [Inject]
        private AuthClient _authClient { get; set; } = default!;

        [Inject]
        private ISnackbar _snackbar { get; set; } = default!;

        [Parameter]
        public EventCallback ReloadTable { get; set; }

        [Parameter]
        public int ClientId { get; set; }

        private string _searchTerm = "";
        private bool _showTableLoading = true;

        protected override Task OnInitializedAsync()
        {
            _editContext = new EditContext(_model);
            // With this subscription, `_editContext.Validate()` in `SubmitAsync` runs the
            // front-end validator against `_model`.
            _editContext.OnValidationRequested += ValidateAllAsync;

            _validationErrors = new ValidationMessageStore(_editContext);

            return Task.CompletedTask;
        }

        /// <summary>
        /// The table's paging state becomes a request carrying the client and search term. The
        /// reply reuses the same Request type, with `Employers` and `TotalCount` filled in. A null
        /// reply gives an empty page with a total of 0.
        /// </summary>
        private async Task<TableData<ViewEmployer.Response>> ServerReloadAsync(MudBlazor.TableState state)
        {
            _showTableLoading = true;

            var request = state.ToRequest<CreateClientEmployer.Request>();

            request.ClientId = ClientId;

            request.SearchTerm = _searchTerm;

            var response = await _authClient.GetFromJsonAsync<CreateClientEmployer.Request>(
                "api/ClientEmployer/FilterCreate/V1",
                request
            );

            // Cleared only after the reply arrives.
            _showTableLoading = false;

            return response is null
                ? new TableData<ViewEmployer.Response>() { TotalItems = 0, Items = Enumerable.Empty<ViewEmployer.Response>() }
                : new TableData<ViewEmployer.Response>() { TotalItems = response.TotalCount, Items = response.Employers };
        }

        private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
        {
            await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);
        }

        private void OnSearch(string value)
        {
            _searchTerm = value;

            ReloadCreateTable();
        }

        private async Task<bool> RunValidationAndCreateItemAsync()
        {
            var response = await _authClient.PostAsJsonAsync("api/ClientEmployer/Create/V1", _model);

            // Only BadRequest counts as failure; every other status code returns true.
            if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                // Server messages go into the edit context, and the notify call makes the form
                // show them.
                _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
                _editContext.NotifyValidationStateChanged();

                return false;
            }

            return true;
        }

        private async Task SubmitAsync(int employerId)
        {
            // Both IDs are set before `Validate`, so the validator sees the chosen employer; an
            // `employerId` of 0 fails.
            _model.ClientId = ClientId;
            _model.EmployerId = employerId;

            var isValid = _editContext.Validate();

            if (isValid)
            {
                isValid = await RunValidationAndCreateItemAsync();
            }

            if (isValid)
            {
                _snackbar.Add("Employer successfully added.", Severity.Success);

                await ReloadTable.InvokeAsync();

                StateHasChanged();
            }

            // Runs whether or not the create succeeded, and the dialog stays open.
            ReloadCreateTable();
        }

        public void ReloadCreateTable()
        {
            _table.Reload();
        }

        /// <summary>
        /// Unlike `SubmitAsync`, it skips `_editContext.Validate()` and relies on the server check
        /// alone. It closes the dialog only on success.
        /// </summary>
        private async Task CreateNewClientEmployerAsync(int employerId)
        {
            _model.ClientId = ClientId;
            _model.EmployerId = employerId;

            var isValid = await RunValidationAndCreateItemAsync();

            if (isValid)
            {
                _snackbar.Add("Employer successfully added.", Severity.Success);

                await ReloadTable.InvokeAsync();

                _mudDialog.Close();

                StateHasChanged();
            }
        }
    }
}
