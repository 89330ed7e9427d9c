/*
 * Code-behind of a server-paged table of one client's team members. The table calls
 * ServerReloadAsync with its paging and sorting state. That method builds the API uri from the
 * client id, that state and the current search filter, then fetches one page and returns it with
 * the total count. A search stores the filter and reloads the table. The create, edit and delete
 * actions each open the generic FADialog with content for that action.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientTeam.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientTeam.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientTeam;

[Authorize(Policy = "IsEnabled")]
public partial class ClientTeam : ComponentBase
{
    [Inject] private AuthClient _authClient { get; set; } = null!;
    [Inject] private ICurrentUserService _currentUser { get; set; } = null!;
    [Inject] private IDialogService _dialogService { get; set; } = null!;

    [Parameter] public int ClientId { get; set; }

    /// <summary>
    /// Not set in this code. ReloadTable dereferences it, so it must be assigned before any search
    /// or reload.
    /// </summary>
    private FAServerTable<ViewClientTeam.Response> _table = null!;
    private string _searchFilter = "";
    private bool _isViewOwn;
    private bool _showTableLoading = true;

    protected override void OnInitialized()
    {
        // Read once at initialization, so a change in the user's rights while the page is open is
        // not picked up.
        _isViewOwn = _currentUser.IsViewOwn();
    }

    private async Task OnSearchAsync(string value)
    {
        _searchFilter = value;
        await ReloadTable();
    }

    private async Task<TableData<ViewClientTeam.Response>> ServerReloadAsync(TableState state)
    {
        _showTableLoading = true;
        // SortDirection is written by its enum name and SortLabel unescaped. With no sort, this
        // gives ...&sortDirection=None&sortLabel= with an empty label.
        var uri = $"api/ClientTeam/ViewAll/ByClient/V1?clientId={ClientId}&page={state.Page}&pageSize={state.PageSize}&sortDirection={state.SortDirection}&sortLabel={state.SortLabel}";

        // The filter is left out when empty and escaped otherwise, so a&b is sent as a%26b.
        if (!string.IsNullOrEmpty(_searchFilter))
            uri += $"&searchFilter={Uri.EscapeDataString(_searchFilter)}";

        var response = await _authClient.GetFromJsonAsync<ViewAllClientTeams.Response>(uri);
        // Reset only after a successful fetch. If the call throws, the flag stays true.
        _showTableLoading = false;

        return new TableData<ViewClientTeam.Response>() { TotalItems = response.TotalCount, Items = response.ClientTeams };
    }

    public Task ReloadTable()
    {
        _table.Reload();
        return Task.CompletedTask;
    }

    private Task OpenCreateClientTeamDialog()
    {
        var parameters = new DialogParameters { ["DialogContent"] = CreateClientTeamDialogContent() };
        _dialogService.Show<FADialog>("Add client team member", parameters);
        return Task.CompletedTask;
    }

    private Task OpenEditClientTeamDialog(string userId)
    {
        var parameters = new DialogParameters { ["DialogContent"] = EditClientTeamDialogContent(userId) };
        _dialogService.Show<FADialog>("Edit client team member", parameters);
        return Task.CompletedTask;
    }

    private Task OpenAreYouSureFormDialog(int clientTeamId)
    {
        // The delete dialog is given the endpoint it calls. It carries the team row's Id, not the
        // user id that editing uses.
        var parameters = new DialogParameters { ["DialogContent"] = DeleteDialogPopupContent($"api/ClientTeam/Delete/V1?clientTeamId={clientTeamId}") };
        _dialogService.Show<FADialog>("Are you sure?", parameters);
        return Task.CompletedTask;
    }
}
