/*
 * Drives a server-paged audit trail table. ServerData combines the table state, two date range
 * pickers, the application type, the company number box and the Filters parameter into one list
 * request. Search and ResetSearch reload through the table reference, and ViewDetails opens a
 * details dialog for one row. Filter values sit in fields and are read only when the table asks
 * for data, so a changed field has no effect until UpdateTable runs.
 */
using PELDERIX.ClientServices.Web.Client.Hubs;
using PELDERIX.ClientServices.Web.Client.Components.AuditTrail.AuditTrail.Model.Data;
using PELDERIX.ClientServices.Web.Client.Components.AuditTrail.AuditTrail.Model.Get;
using PELDERIX.ClientServices.Web.Client.Components.AuditTrail.AuditTrail.Model.List;
using PELDERIX.ClientServices.Web.Client.Components.AuditTrail.AuditTrail.Model.Shared;
using PELDERIX.ClientServices.Web.Client.Components.AuditTrail.AuditTrail.ViewDetailsDialog;
using PELDERIX.ClientServices.Web.Client.Components.AuditTrail.Shared;
using PELDERIX.ClientServices.Web.Client.Components.AuditTrail.Shared.Model;
using PELDERIX.ClientServices.Web.Client.Utils.Constants;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.ClientServices.Web.Client.Components.AuditTrail.AuditTrail.Model.Query;
using PELDERIX.ClientServices.Web.Client.Pages.Interfaces;
using PELDERIX.Components;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.AuditTrail.AuditTrail;

public partial class AuditTrail : IAsyncDisposable
{
    [Inject] private IDialogService DialogService { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;

    [Parameter] public IUpdateSchoolYearHeader UpdateSchoolYearHeader { get; set; } = null!;

    /// <summary>
    /// Supplied by the parent. ServerData reads its school year, lifecycle and module action, and
    /// ResetSearch clears these in place.
    /// </summary>
    [Parameter] public ListAuditTrailFilters? Filters { get; set; } = new();

    private MudTextField<string?>? _searchCompanyRegistrationNumber;

    private MudDateRangePicker? _fromToDateRangePicker;
    private DateRange? _fromToDateRangePickerDate;

    private MudDateRangePicker? _applicationTypeDateRangePicker;
    private DateRange? _applicationTypeDateRangePickerDate;

    /// <summary>
    /// Called by the table for every page change, sort or reload. TableState.Page is zero-based and
    /// the API's PageNumber is one-based, so page 0 is sent as 1. Each date range is split into
    /// start and end strings through AsString, and a null range sends null for both.
    /// </summary>
    private async Task<TableData<ListAuditTrail.AuditTrail>> ServerData(TableState state)
    {
        ListAuditTrail.Request request = new()
        {
            PageSize = state.PageSize,
            PageNumber = state.Page + 1,
            SortDirection = state.SortDirection.ToSortDirectionString(),
            FromDate = _fromToDateRangePickerDate?.AsString("start"),
            ToDate = _fromToDateRangePickerDate?.AsString("end"),
            ApplicationType = string.IsNullOrWhiteSpace(_applicationTypeFilter) ? null : _applicationTypeFilter,
            ApplicationTypeFromDate = _applicationTypeDateRangePickerDate?.AsString("start"),
            ApplicationTypeToDate = _applicationTypeDateRangePickerDate?.AsString("end"),
            CompanyNumber = _searchCompanyRegistrationNumber?.Value,
            SchoolYear = Filters?.SchoolYear,
            LifecycleId = Filters?.LifecycleId,
            ModuleActionId = Filters?.ModuleActionId
        };

        // SortField is set only when the table has a sort column, so an unsorted table keeps the
        // request's own default.
        if (state.SortLabel is not null)
        {
            request.SortField = state.SortLabel;
        }

        ListAuditTrail.Response? result = await TransactionApiService.ListAuditTrail(request);

        // A missing response or a null record count gives zero items and an empty list, so the
        // table renders empty.
        return new TableData<ListAuditTrail.AuditTrail>
        {
            TotalItems = result?.RecordCount == null ? 0 : (int)result.RecordCount,
            Items = result?.AuditTrails ?? new List<ListAuditTrail.AuditTrail>(),
        };
    }

    private FAServerTable<ListAuditTrail.AuditTrail>? _table;

    private async Task Search()
    {
        // Nothing reloads when every filter is empty. If Filters is null, the property pattern
        // fails, the whole condition is false, and the table reloads.
        if (string.IsNullOrWhiteSpace(_applicationTypeFilter) && _fromToDateRangePickerDate is null && _applicationTypeDateRangePickerDate is null && string.IsNullOrWhiteSpace(_searchCompanyRegistrationNumber?.Value) && Filters is { SchoolYear: null } && Filters.LifecycleId is null && Filters.ModuleActionId is null)
            return;

        if (_table is not null)
            await _table.UpdateTable();
    }

    private async Task ResetSearch()
    {
        if (_searchCompanyRegistrationNumber is not null)
            _searchCompanyRegistrationNumber.Value = null;

        if (_applicationTypeFilter != SearchFilters.AllOption)
            _applicationTypeFilter = null!;

        if (_updateSchoolYearHeader is not null)
            await _updateSchoolYearHeader.UpdateSchoolYear(null!);

        if (Filters is not null)
        {
            Filters.SchoolYear = null;
            Filters.LifecycleId = null;
            Filters.ModuleActionId = null;
        }

        _fromToDateRangePickerDate = null;
        _applicationTypeDateRangePickerDate = null;

        // Navigates to the bare audit trail route before reloading the table.
        NavigationManager.NavigateTo($"{PageRoutes.AuditTrailPageRoute}");

        if (_table is not null)
            await _table.UpdateTable();
    }

    private async Task ViewDetails(ListAuditTrail.AuditTrail auditTrail)
    {
        // Passes the row under the name of the dialog's AuditTrail property. Escape, a backdrop
        // click or the close button all dismiss the dialog, and no result is read.
        var parameters = new DialogParameters { { nameof(DetailAuditTrail.AuditTrail), auditTrail } };

        await DialogService.ShowAsync<DetailAuditTrail>("", parameters, new DialogOptions { CloseOnEscapeKey = true, BackdropClick = true, CloseButton = true, MaxWidth = MaxWidth.Small, FullWidth = true });
    }
}
