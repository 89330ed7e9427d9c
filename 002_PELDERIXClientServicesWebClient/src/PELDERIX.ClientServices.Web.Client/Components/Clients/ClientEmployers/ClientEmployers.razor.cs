/*
 * Runs the client employers list. ServerData builds a paged request from three text boxes and the
 * table's sort state, and FAServerTable calls it on each reload. Search reloads only when a text
 * box has a value, and ResetSearch clears them all and reloads. Three row actions open dialogs for
 * editing, history and sending an invitation link. The edit and invitation dialogs refresh the
 * table and show a success message only when closed without cancelling.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientEmployers.Edit;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientEmployers.ViewHistory;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientEmployers.SendInvitationLink;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientEmployers.Model.Get;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientEmployers.Model.Shared;
using PELDERIX.ClientServices.Web.Client.Components.Clients.Shared;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.ClientServices.Web.Client.Utils.Helpers;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Components;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientEmployers;

public partial class ClientEmployers
{
    [Inject] private IDialogService DialogService { get; set; } = null!;
    [Inject] private ICurrentUserService CurrentUserService { get; set; } = null!;

    private MudTextField<string?>? _companyNumberSearch;
    private MudTextField<string?>? _companyNameSearch;
    private MudTextField<string?>? _employeeNameSearch;

    /// <summary>
    /// Page 0 is sent as PageNumber 1, and a text box not yet rendered sends null. GetUnverfied is
    /// always sent as false here.
    /// </summary>
    private async Task<TableData<GetClientEmployers.EmployerData>> ServerData(TableState state)
    {
        GetClientEmployers.Response? result = await ClientEmployerApiService.GetClientEmployers(new GetClientEmployers.Request()
        {
            PageSize = state.PageSize,
            PageNumber = state.Page + 1,
            CompanyNumber =  _companyNumberSearch?.Value,
            CompanyName =  _companyNameSearch?.Value,
            EmployeeName =  _employeeNameSearch?.Value,
            SortField = state.SortLabel,
            SortDirection = state.SortDirection.ToSortDirectionString(),
            GetUnverfied = false
        });

        // A null response or null count gives zero items and an empty list.
        return new TableData<GetClientEmployers.EmployerData>
        {
            TotalItems = result?.RecordCount ?? 0,
            Items = result?.Employers ?? new List<GetClientEmployers.EmployerData>(),
        };
    }

    private FAServerTable<GetClientEmployers.EmployerData>? _table;

    private async Task Search()
    {
        // When all three boxes are blank there is nothing to filter on, so no reload happens.
        if (string.IsNullOrWhiteSpace(_employeeNameSearch?.Value) && string.IsNullOrWhiteSpace(_companyNumberSearch?.Value)
                                                                  && string.IsNullOrWhiteSpace(_companyNameSearch?.Value))
            return;

        if (_table is not null)
            await _table.UpdateTable();
    }

    /// <summary>
    /// Clears through the component references, then reloads even when nothing was set.
    /// </summary>
    public async Task ResetSearch()
    {
        if (_companyNumberSearch is not null)
            _companyNumberSearch.Value = null;

        if (_companyNameSearch is not null)
            _companyNameSearch.Value = null;

        if (_employeeNameSearch is not null)
            _employeeNameSearch.Value = null;

        if (_table is not null)
            await _table.UpdateTable();
    }

    private async Task OpenEditDialog(GetClientEmployers.EmployerData employer)
    {
        var parameters = new DialogParameters { { nameof(EditClientEmployersDialog.Employer), employer } };

        // Escape and backdrop clicks cannot close this dialog. Awaiting Result waits until it
        // closes.
        IDialogReference? dialog = await DialogService.ShowAsync<EditClientEmployersDialog>("", parameters, new DialogOptions { CloseOnEscapeKey = false, BackdropClick = false, CloseButton = true, MaxWidth = MaxWidth.Small, FullWidth = true});

        DialogResult? result = await dialog.Result;

        // The pattern fails on a null result as well as a cancelled one, so both skip the reload
        // and the message.
        if (result is { Canceled: false })
        {
            if (_table != null) 
                await _table.UpdateTable();

            Snackbar.Add("Successfully updated the employer", Severity.Success);
        }
    }

    private async Task OpenHistoryDialog(GetClientEmployers.EmployerData employer)
    {
        var parameters = new DialogParameters
        {
            { nameof(ViewClientEmployerHistoryDialog.Employer), employer }
        };
        // The history dialog's result is not read, so closing it never reloads the table.
        await DialogService.ShowAsync<ViewClientEmployerHistoryDialog>("", parameters, new DialogOptions { CloseOnEscapeKey = false, BackdropClick = false, CloseButton = true, MaxWidth = MaxWidth.Small, FullWidth = true  });
    }

    private async Task SendInvitationToClientEmployee(GetClientEmployers.EmployerData employer)
    {
        var parameters = new DialogParameters
        {
            { nameof(SendClientEmployeeInvitationLinkDialog.Employer), employer }
        };

        IDialogReference? dialog = await DialogService.ShowAsync<SendClientEmployeeInvitationLinkDialog>("", parameters, new DialogOptions { CloseOnEscapeKey = false, BackdropClick = false, CloseButton = true, MaxWidth = MaxWidth.Small, FullWidth = true});

        DialogResult? result = await dialog.Result;

        // Same rule as editing: reload, then show the message, only for a non-cancelled result.
        if (result is { Canceled: false })
        {
            if (_table != null) 
                await _table.UpdateTable();

            Snackbar.Add("Successfully updated the employer", Severity.Success);
        }
    }
}
