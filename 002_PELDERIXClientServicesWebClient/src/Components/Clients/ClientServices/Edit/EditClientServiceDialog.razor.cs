/*
 * Provides a Blazor dialog for editing one client service. On initialization it loads the edit
 * model for ClientId and ClientServiceId, wraps it in an EditContext and hooks validation to field
 * changes and to submit. Submitting runs client-side validation, posts the request, maps a 400
 * response back onto the form, and on success closes the dialog and fires both parent callbacks. A
 * nested contract-creation dialog can report a new contract id, which reloads the contract list
 * and selects that contract.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientContracts.Model.ViewAllByClient;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Edit.Model;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Create;
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Components;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Edit
{
    [Authorize(Policy = "IsEnabled")]
    public partial class EditClientServiceDialog : ComponentBase
    {
        [Inject] private AuthClient _authClient { get; set; } = null!;
        [Inject] private ISnackbar _snackbar { get; set; } = null!;
        [Inject] private IDialogService _dialogService { get; set; } = null!;

        /// <summary>
        /// Callsback to the client services table with the client service that has been udated in the dialog
        /// </summary>
        [Parameter] public EventCallback ClientServiceUpdatedAsync { get; set; }
        /// <summary>
        /// Reloads the contracts with contract that are created in the dialog
        /// </summary>
        [Parameter] public EventCallback ContractsUpdatedAsync { get; set; }

        [Parameter] public int ClientId { get; set; }
        [Parameter] public int ClientServiceId { get; set; }


        /// <summary>
        /// Cascaded by the MudBlazor dialog host; SubmitAsync closes it only after a successful
        /// save.
        /// </summary>
        [CascadingParameter] private MudDialogInstance _mudDialog { get; set; } = null!;
        /// <summary>
        /// Stays null if the initial GET does not succeed, so the form and its handlers are never
        /// set up.
        /// </summary>
        private EditClientService.Request? _model;
        private ValidationMessageStore? _validationErrors;
        private EditContext? _editContext;
        public EditClientServiceDialog() { }

        private readonly EditClientServiceValidator _validator = new EditClientServiceValidator();

        /// <summary>
        /// Starts as the contracts carried by the loaded model and is replaced when
        /// SetNewContractAsync reloads the list.
        /// </summary>
        IEnumerable<Contract.Model.View.ViewContract.Response> _contracts { get; set; }
        string _contractStartDate { get; set; }
        /// <summary>
        /// When true, SubmitAsync overwrites the model's StartDate with the selected contract's
        /// date before validating.
        /// </summary>
        bool _useContractStartDate { get; set; }
        protected override async Task OnInitializedAsync()
        {
            var response = await _authClient.GetAsync($"api/ClientService/Edit/V1?clientId={ClientId}&clientServiceId={ClientServiceId}");
            if (response.IsSuccessStatusCode)
            {
                var model = await response.Content.ReadFromJsonAsync<EditClientService.Request>();
                _model = model;
                _editContext = new EditContext(_model);
                // Both handlers write into _validationErrors, which is created from the same
                // EditContext right after they are attached.
                _editContext.OnValidationRequested += ValidateAllAsync;
                _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;
                _validationErrors = new ValidationMessageStore(_editContext);

                //Contracts
                _contracts = _model.Contracts;
                // Fills the start-date text for the contract already linked to the service.
                await UpdateContractStartDate(_model.ContractId);
            }
        }



        /// <summary>
        /// Declared async void because EditContext events take void handlers, so errors appear in
        /// the store only after the await completes.
        /// </summary>
        private async void ValidateAllAsync(object sender, ValidationRequestedEventArgs args)
        {
            //ran on form submit
            await _validationErrors!.Run(_validator, _model!, _editContext!);
        }
        /// <summary>
        /// Validates only the field that changed, identified by args.FieldIdentifier.
        /// </summary>
        private async void ValidateTheCurrentFieldAsync(object sender, FieldChangedEventArgs args)
        {
            //ran on on change of fields
            await _validationErrors!.RunForProperty(_validator, _model!, _editContext!, args.FieldIdentifier);
        }

        private async Task<bool> RunValidationAndCreateItemAsync()
        {
            // The ids come from the component parameters, so the posted request always targets
            // this dialog's client and service.
            var request = _model!.Regenerate();
            request.ClientId = ClientId;
            request.Id = ClientServiceId;

            var response = await _authClient.PostAsJsonAsync("api/ClientService/Edit/V1", request);
            // Only a 400 counts as failure: its errors replace the message store and the form
            // re-renders them; any other status returns true.
            if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
            {
                _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
                _editContext.NotifyValidationStateChanged();
                return false;
            }
            return true;
        }

        private async Task SubmitAsync()
        {
            // Copied before Validate so the validator sees the contract date; if no contract
            // matches the id, StartDate becomes null.
            if (_useContractStartDate == true)
            {
                _model!.StartDate = _contracts.SingleOrDefault(x => x.Id == _model.ContractId)?.DateOfContract;
            }
            var isValid = _editContext!.Validate();
            if (isValid)
            {
                isValid = await RunValidationAndCreateItemAsync();
            }

            if (isValid)
            {
                // The dialog closes first, then the parent reloads its service table and its
                // contracts in that order.
                _mudDialog.Close();
                _snackbar.Add("Service successfully updated.", Severity.Success);
                await ClientServiceUpdatedAsync.InvokeAsync();
                await ContractsUpdatedAsync.InvokeAsync();
            }
        }


        private Task OpenCreateContractDialog()
        {
            var parameters = new DialogParameters {
                [nameof(FADialog.DialogContent)] = CreateContractDialogContent()
            };

            // Show is not awaited; the nested dialog reports back through the callbacks built in
            // CreateContractDialogContent.
            _dialogService.Show<FADialog>("Upload contract", parameters);

            return Task.CompletedTask;

        }

        private Task SelectedContract(int contractId)
        {
            _model!.ContractId = contractId;
            // UpdateContractStartDate finishes synchronously, so the display text is already
            // updated here.
            UpdateContractStartDate(contractId);
            return Task.CompletedTask;
        }

        private Task UpdateContractStartDate(int contractId)
        {
            // SingleOrDefault throws if two contracts share the id; with no match the fallback
            // text is shown.
            var contract = _contracts.SingleOrDefault(x => x.Id == contractId);
            // Formats the date as day/month/four-digit year, for example 07/11 of a given year.
            _contractStartDate = contract?.DateOfContract.HasValue == true ? contract.DateOfContract.Value.ToString("dd/MM/yyyy") : "No date available.";
            return Task.CompletedTask;
        }

        public async Task SetNewContractAsync(int contractId)
        {
            _model!.ContractId = contractId;
            // Reloads at most 50 contracts for the client so the newly created one can be found; a
            // null response keeps the old list.
            var path = $"api/Contract/ViewAllByClient/V1?clientId={ClientId}&pageSize=50";
            var response = await _authClient.GetFromJsonAsync<ViewAllContractsByClient.Response>(path);
            if (response != null)
            {
                _contracts = response.Contracts;
            }
            await UpdateContractStartDate(contractId);
            // Needed because this runs from the nested dialog's callback, not from this
            // component's own event.
            StateHasChanged();
        }

        /// <summary>
        /// Both callbacks are created with this component as receiver, so invoking them re-renders
        /// this dialog.
        /// </summary>
        public RenderFragment CreateContractDialogContent() => builder =>
        {
            builder.OpenComponent(0, typeof(CreateContractDialog));
            builder.AddComponentParameter(1, nameof(CreateContractDialog.ReloadContractsTable), EventCallback.Factory.Create(this, ContractsUpdatedAsync));
            builder.AddComponentParameter(2, nameof(CreateContractDialog.SetNewContract), EventCallback.Factory.Create<int>(this, SetNewContractAsync));
            builder.AddComponentParameter(2, nameof(CreateContractDialog.ClientId), ClientId);
            builder.CloseComponent();
        };



    }
}
