/*
 * Blazor component that shows one client's year-end actual financials in two server-paged tables:
 * a per-year table and a three-year-average table, switched with a yearly toggle.
 * ServerReloadAsync fetches the per-year page and also fills the formatted totals, colour flags
 * and visibility flags used outside the table. ServerReload_3YearTableAsync fetches rows only.
 * ReloadTable and Reload3YearTable re-run those loads through the table references.
 */
using PELDERIX.Components;
using PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsActualYearEnd.View.Model;
using ViewModel = PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsActualYearEnd.View.Model.View.ViewFinancialsActualYearEnd;
using ViewAllModel = PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsActualYearEnd.View.Model.ViewAll.ViewAllFinancialsActualYearEnds;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using System.Threading.Tasks;
using System.Net.Http;
using Microsoft.AspNetCore.Authorization;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsActualYearEnd.View;

[Authorize(Policy = "IsEnabled")]
public partial class FinancialsActualYearEnds : ComponentBase
{
    /// <summary>
    /// Sent as clientId in both queries, so each page holds only this client's rows.
    /// </summary>
    [Parameter] public int ClientId { get; set; }
    /// <summary>
    /// Starts true and becomes false once a per-year load reports more than three rows; nothing
    /// here sets it back to true.
    /// </summary>
    public bool HideToggle { get; set; } = true;

    [Inject] private AuthClient authClient { get; set; }

    private bool _isYearly = true;

    private FAServerTable<ViewModel.Response> _table;
    private FAServerTable<ViewModel.Response> _3YearTable;

    /// <summary>
    /// Preformatted display strings, overwritten on every per-year load.
    /// </summary>
    private string _revenueTotal;
    private string _costsTotal;
    private string _wIPTotal;
    private string _profitTotal;
    private string _recoveryTotal;
    private string _profitMarginTotal;

    /// <summary>
    /// True only for strictly positive totals, so a zero total is not marked green.
    /// </summary>
    private bool _profitTotalGreen;
    private bool _recoveryTotalGreen;
    private bool _profitMarginTotalGreen;
    /// <summary>
    /// Set to true when a load reports any rows and never reset here.
    /// </summary>
    private bool _hasContent;

    private async Task<TableData<ViewModel.Response>> ServerReloadAsync(TableState state)
    {
        var query = $"api/FinancialsActualYearEnd/ViewAllByClient/V1" +
                          $"?clientId={ClientId}" +
                          $"&page={state.Page}" +
                          $"&pageSize={state.PageSize}" +
                          $"&sortDirection={state.SortDirection}" +
                          $"&sortLabel={state.SortLabel}";

        var response = await authClient.GetFromJsonAsync<ViewAllModel.Response>(query, false);

        if (response.TotalCount > 3) HideToggle = false;
        if (response.TotalCount > 0) _hasContent = true;

        // N0 rounds to whole pounds with group separators, e.g. 12345.6 becomes "£12,346" under an
        // English culture.
        _revenueTotal = $"£{response.TotalRevenue:N0}";
        _costsTotal = $"£{response.TotalCosts:N0}";
        _wIPTotal = $"£{response.TotalWIP:N0}";
        _profitTotal = $"£{response.TotalProfit:N0}";
        _profitTotalGreen = response.TotalProfit > 0;
        // One decimal place, e.g. 12.345 becomes "12.3%".
        _recoveryTotal = $"{response.TotalRecovery:0.0}%";
        _recoveryTotalGreen = response.TotalRecovery > 0;
        _profitMarginTotal = $"{response.TotalProfitMargin:0.0}%";
        _profitMarginTotalGreen = response.TotalProfitMargin > 0;

        // The totals sit outside the table's own rendering, so the component must re-render for
        // them to appear.
        StateHasChanged();

        return new TableData<ViewModel.Response>() { TotalItems = response.TotalCount, Items = response.FinancialsActualYearEnds };
    }

    private async Task<TableData<ViewModel.Response>> ServerReload_3YearTableAsync(TableState state)
    {
        // Sends no sort parameters, so sort state on this table has no effect on the query.
        var query = $"api/FinancialsActualYearEnd/ViewAllByClientAs3YearAverage/V1" +
                          $"?clientId={ClientId}" +
                          $"&page={state.Page}" +
                          $"&pageSize={state.PageSize}";

        var response = await authClient.GetFromJsonAsync<ViewAllModel.Response>(query, false);

        // Only the rows and count are used; any totals in this response are ignored.
        return new TableData<ViewModel.Response>() { TotalItems = response.TotalCount, Items = response.FinancialsActualYearEnds };
    }

    public Task ReloadTable()
    {
        // _table must already be assigned, or this throws a null reference.
        _table.Reload();
        return Task.CompletedTask;
    }

    public Task Reload3YearTable()
    {
        _3YearTable.Reload();
        return Task.CompletedTask;
    }

    private Task ToggleYearly()
    {
        // Flips between the per-year and three-year-average views.
        _isYearly = !_isYearly;
        return Task.CompletedTask;
    }
}
