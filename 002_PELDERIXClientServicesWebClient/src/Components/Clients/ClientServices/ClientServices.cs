/*
 * Holds the data and event logic for a card that lists one client's services in a server-paged
 * table, filtered by a search term, a service category and a DP role. Each filter handler stores
 * its value in a field and asks the table to reload. The table's reload then calls
 * ServerReloadAsync, which reads those fields to build the request query. The create and view
 * actions open a dialog whose content comes from the render partial, and the parent's reload
 * callbacks are passed on to it.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Create;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.View.Model;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices;

[Authorize(Policy = "IsEnabled")]
public partial class ClientServices : ComponentBase
{
    [Parameter] public int ClientId { get; set; }
    /// <summary>
    /// Supplied by the parent and only passed on to the dialogs, so they can refresh tables outside
    /// this component.
    /// </summary>
    [Parameter] public EventCallback ReloadContractsTable { get; set; }
    [Parameter] public EventCallback ReloadServicesTable { get; set; }

    [Inject] private ICurrentUserService _currentUser { get; set; } = null!;
    [Inject] private AuthClient _authClient { get; set; } = null!;
    [Inject] private IDialogService _dialogService { get; set; } = null!;
    
    
    /// <summary>
    /// Set by the reference capture during rendering, so ReloadTable only works once the table has
    /// been rendered.
    /// </summary>
    private FAServerTable<ViewClientService.Response> _table = null!;
    private string _searchTerm = "";
    /// <summary>
    /// Zero means no filter; both dropdowns use 0 for their All item.
    /// </summary>
    private int _dpRoleId;
    private int _serviceCategoryId;
    private bool _isViewOwn;
    private bool _showTableLoading = true;

    protected override void OnInitialized()
    {
        // Read once at start-up; when true the Create button is not rendered.
        _isViewOwn = _currentUser.IsViewOwn();
    }

    private async Task<TableData<ViewClientService.Response>> ServerReloadAsync(TableState state)
    {
        _showTableLoading = true;

        var path =
            $"api/ClientService/ViewAll/ByClient/V1?clientId={ClientId}&page={state.Page}&pageSize={state.PageSize}&sortDirection={state.SortDirection}&sortLabel={state.SortLabel}";

        // Filters are added only when set: an empty search term or a zero id leaves the parameter
        // out. The search text is escaped so characters such as & or spaces cannot break the
        // query.
        if (!string.IsNullOrEmpty(_searchTerm)) path += $"&searchTerm={Uri.EscapeDataString(_searchTerm)}";
        if (_dpRoleId > 0) path += $"&dpRoleId={_dpRoleId}";
        if (_serviceCategoryId > 0) path += $"&serviceCategoryId={_serviceCategoryId}";

        var response = await _authClient.GetFromJsonAsync<ViewAllClientServices.Response?>(path, false);

        StateHasChanged();
        _showTableLoading = false;

        // A null response is shown as an empty table rather than an error.
        return response == null
            ? new TableData<ViewClientService.Response> { TotalItems = 0, Items = [] }
            : new TableData<ViewClientService.Response>
            {
                TotalItems = response.TotalCount,
                Items = response.ClientServices
            };
    }

    private async Task OnSearchAsync(string value)
    {
        _searchTerm = value;
        await ReloadTable();
    }

    private async Task OnDPRoleIdDropdownChangedAsync(int value)
    {
        _dpRoleId = value;
        await ReloadTable();
    }

    private async Task OnServiceCategoryIdDropdownChangedAsync(int value)
    {
        _serviceCategoryId = value;
        await ReloadTable();
    }

    private Task OpenCreateClientServiceDialog()
    {
        var parameters = new DialogParameters
        {
            { "DialogContent", CreateClientServiceDialogContent() }
        };

        _dialogService.Show<FADialog>("Add service", parameters);

        return Task.CompletedTask;
    }

    private Task OpenViewClientServiceDialog(ViewClientService.Response clientService)
    {
        var parameters = new DialogParameters
        {
            { "DialogContent", ViewClientServiceDialogContent(clientService) }
        };

        _dialogService.Show<FADialog>(clientService.ServiceName, parameters);

        return Task.CompletedTask;
    }

    public Task ReloadTable()
    {
        _table.Reload();
        return Task.CompletedTask;
    }
}
