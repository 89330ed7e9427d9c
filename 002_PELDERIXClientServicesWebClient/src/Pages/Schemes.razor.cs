/*
 * Backs the schemes list page. A server-paged table fetches each page through ServerReloadAsync,
 * which adds the table's paging and sort and, when set, a scheme type filter and a name search to
 * the API query. Changing the search box or the type dropdown stores the value and reloads the
 * table, so the next fetch uses it. The page can also open a create-scheme dialog and move to a
 * scheme's own page. On initialisation it reads the user's IsViewOwn flag and resets the back
 * button to this list.
 */
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Pages;

[Authorize(Policy = "IsEnabled")]
[Route("/Schemes")]
public partial class Schemes
{
    [Inject] private NavigationManager _navigationManager { get; set; } = null!;
    [Inject] private IDialogService _dialogService { get; set; } = null!;
    [Inject] private AuthClient _authClient { get; set; } = null!;
    [Inject] private ICurrentUserService _currentUser { get; set; } = null!;
    [Inject] private BackButtonManager _backButtonManager { get; set; } = null!;

    private FAServerTable<ViewScheme.Response> _table = null!;
    private string _nameSearch = "";
    private int _schemeTypeId;
    private bool _isViewOwn;
    private bool _showTableLoading = true;

    protected override void OnInitialized()
    {
        _isViewOwn = _currentUser.IsViewOwn();
        _backButtonManager.UpdateBackButtonUrls(new FABackButtonItem("Schemes", "/Schemes"));
    }

    private async Task<TableData<ViewScheme.Response>> ServerReloadAsync(TableState state)
    {
        // Set before the request and cleared once it returns, so the table shows as loading only
        // while a page is being fetched.
        _showTableLoading = true;

        var url = $"api/Scheme/ViewAll/V1/?page={state.Page}&pageSize={state.PageSize}&sortLabel={state.SortLabel}&sortDirection={state.SortDirection}";

        // Only a positive id filters. 0, the starting value, leaves schemeTypeId out of the query,
        // so every type is listed.
        if (_schemeTypeId > 0)
        {
            url += $"&schemeTypeId={_schemeTypeId}";
        }

        if (!string.IsNullOrEmpty(_nameSearch))
        {
            // Escaping stops a term such as a&b from adding query parameters of its own.
            url += $"&searchFilter={Uri.EscapeDataString(_nameSearch)}";
        }

        var response = await _authClient.GetFromJsonAsync<ViewAllSchemes.Response>(url);
        _showTableLoading = false;

        // A null response, for example a body of null, gives an empty table with a total of 0.
        return response == null
            ? new TableData<ViewScheme.Response> { TotalItems = 0, Items = [] }
            : new TableData<ViewScheme.Response> { TotalItems = response.TotalCount, Items = response.Schemes };
    }

    private async Task OnSearchAsync(string value)
    {
        _nameSearch = value;
        await ReloadTable();
    }

    /// <summary>
    /// Stores the chosen type and reloads, so ServerReloadAsync adds it to the query, or drops it
    /// when the value is 0.
    /// </summary>
    private async Task OnSchemeTypeIdDropdownChangedAsync(int value)
    {
        _schemeTypeId = value;
        await ReloadTable();
    }

    public Task ReloadTable()
    {
        _table.Reload();
        return Task.CompletedTask;
    }

    private void NavigateTo(int schemeId)
    {
        _navigationManager.NavigateTo($"/Schemes/{schemeId}");
    }

    private Task OpenCreateSchemeDialog()
    {
        // The dialog body is the fragment from CreateSchemeDialogContent, passed as FADialog's
        // DialogContent parameter. Show is not awaited, so this returns while the dialog is open.
        var parameters = new DialogParameters { { "DialogContent", CreateSchemeDialogContent() } };
        _dialogService.Show<FADialog>("Create Scheme", parameters);
        return Task.CompletedTask;
    }
}
