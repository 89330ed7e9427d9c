/*
 * Runs the client contracts list. ServerData builds a paged request from four text boxes, the
 * contract type choice and two toggles for expired and terminated contracts, and FAServerTable
 * calls it on every reload. The toggle and type handlers store their value and reload at once.
 * Search reloads only when a text or type filter is set, and ResetSearch restores every default.
 * Of the three dialogs, only the add and update dialogs reload the table, and only when closed
 * without cancelling.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientContracts.AddContract;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientContracts.Model.Shared;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientContracts.Model.Get;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientContracts.UpdateContractServices;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientContracts.ViewContractClientServicesDialog;
using PELDERIX.ClientServices.Web.Client.Components.Clients.Shared;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.ClientServices.Web.Client.Utils.Helpers;
using PELDERIX.Components;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientContracts.ClientContracts;

public partial class ClientContracts
{
    [Inject] private IDialogService DialogService { get; set; } = null!;

    private MudTextField<string?>? _companyNameSearch;
    private MudTextField<string?>? _companyNumberSearch;
    private MudTextField<string?>? _employeeNameSearch;
    private MudTextField<string?>? _contractNumberSearch;

    /// <summary>
    /// Page 0 from the table is sent as PageNumber 1. ContractTypeLookup.All sends a null
    /// ContractType, so no type filter applies; any other value is sent as its string form through
    /// ConvertEnumToString.
    /// </summary>
    private async Task<TableData<GetClientContracts.ClientContract>> ServerData(TableState state)
    {
        GetClientContracts.Response? result = await ClientContractApiService.GetClientContracts(new GetClientContracts.Request()
        {
            PageSize = state.PageSize,
            PageNumber = state.Page + 1,
            CompanyName =  _companyNameSearch?.Value,
            CompanyNumber =  _companyNumberSearch?.Value,
            EmployeeName =  _employeeNameSearch?.Value,
            ContractNumber = _contractNumberSearch?.Value,
            ContractType = _contractTypeSearch != ContractTypeLookup.All ? _contractTypeSearch.ConvertEnumToString() : null,
            ShowExpired = _displayExpiredSelected,
            ShowTerminatedContracts = _displayTerminatedSelected,
            SortField = state.SortLabel,
            SortDirection = state.SortDirection.ToSortDirectionString()
        });

        // A null response or null RecordCount gives zero total items and an empty list.
        return new TableData<GetClientContracts.ClientContract>
        {
            TotalItems = result?.RecordCount ?? 0,
            Items = result?.ClientContracts ?? new List<GetClientContracts.ClientContract>(),
        };
    }

    private FAServerTable<GetClientContracts.ClientContract>? _table;

    /// <summary>
    /// Defaults: all contract types, with expired and terminated contracts both shown. ResetSearch
    /// returns to these same values.
    /// </summary>
    private ContractTypeLookup _contractTypeSearch = ContractTypeLookup.All;
    private bool _displayExpiredSelected = true;
    private bool _displayTerminatedSelected = true;

    /// <summary>
    /// The toggles bypass Search's empty-filter check, so switching either flag reloads even when
    /// no text filter is set.
    /// </summary>
    private async Task SearchExpired(bool searchExpired)
    {
        _displayExpiredSelected = searchExpired;

        if (_table is not null)
            await _table.UpdateTable();
    }

    private async Task SearchTerminated(bool searchTerminated)
    {
        _displayTerminatedSelected = searchTerminated;

        if (_table is not null)
            await _table.UpdateTable();
    }

    private async Task UpdateSearchContractTypeOption(ContractTypeLookup value)
    {
        _contractTypeSearch = value;

        if (_table is not null)
            await _table.UpdateTable();
    }

    private async Task Search()
    {
        // Ignores the two toggles: with all types selected and every text box blank, it returns
        // without reloading.
        if (_contractTypeSearch == ContractTypeLookup.All && string.IsNullOrWhiteSpace(_employeeNameSearch?.Value) && string.IsNullOrWhiteSpace(_companyNumberSearch?.Value)
            && string.IsNullOrWhiteSpace(_companyNameSearch?.Value) && string.IsNullOrWhiteSpace(_contractNumberSearch?.Value))
            return;

        if (_table is not null)
            await _table.UpdateTable();
    }

    /// <summary>
    /// Text boxes are cleared through their component references, so any box whose reference is
    /// still null is skipped.
    /// </summary>
    public async Task ResetSearch()
    {
        if (_companyNumberSearch is not null)
            _companyNumberSearch.Value = null;

        if (_companyNameSearch is not null)
            _companyNameSearch.Value = null;

        if (_employeeNameSearch is not null)
            _employeeNameSearch.Value = null;

        if (_contractNumberSearch is not null)
            _contractNumberSearch.Value = null;

        _contractTypeSearch = ContractTypeLookup.All;
        _displayTerminatedSelected = true;
        _displayExpiredSelected = true;

        if (_table is not null)
            await _table.UpdateTable();
    }

    private async Task OpenViewContractServices(GetClientContracts.ClientContract contract)
    {
        var parameters = new DialogParameters { { nameof(ViewContractClientServices.Service), contract } };
        await DialogService.ShowAsync<ViewContractClientServices>("", parameters, new DialogOptions { CloseOnEscapeKey = true, BackdropClick = true, CloseButton = true, MaxWidth = MaxWidth.Medium, FullWidth = true });
    }

    private async Task AddContract()
    {
        // Escape and backdrop clicks are disabled, so only the dialog's own buttons or the close
        // button end it. Awaiting Result holds this method until the dialog closes.
        IDialogReference? dialog = await DialogService.ShowAsync<AddContractDialog>("", new DialogOptions { CloseOnEscapeKey = false, BackdropClick = false, CloseButton = true, MaxWidth = MaxWidth.Small, FullWidth = true });

        DialogResult? result = await dialog.Result;

        if (result is not null && !result.Canceled && _table is not null)
            await _table.UpdateTable();
    }
    
    async Task UpdateContractServices(GetClientContracts.ClientContract contract)
    {
        var parameters = new DialogParameters { { nameof(UpdateContractServicesDialog.Contract), contract} };

        IDialogReference? dialog = await DialogService.ShowAsync<UpdateContractServicesDialog>("", parameters, new DialogOptions { CloseOnEscapeKey = false, BackdropClick = false, CloseButton = true, MaxWidth = MaxWidth.Small, FullWidth = true });

        DialogResult? result = await dialog.Result;

        // A null result ends here. A cancelled one falls through with no reload and no message.
        if (result == null) 
            return;
        
        if (!result.Canceled)
        {
            if (_table is not null)
                await _table.UpdateTable();

            // Shown only after the table reload has been awaited.
            Snackbar.Add("Successfully Updated Contract Services.", Severity.Success);
        }
    }
}
