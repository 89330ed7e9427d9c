/*
 * Code-behind for the client list page, served at the root and at /Clients to users who pass the
 * "IsEnabled" policy. Each filter handler stores its new value and then asks the server-side table
 * to reload. The table calls ServerReloadAsync, which combines the table's paging state with the
 * stored filters and sends the request to the ViewAll endpoint. OnInitialized caches whether the
 * user is at least an admin, and that flag decides whether the "my clients only" filter can be
 * turned off.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.Create;
using PELDERIX.ClientServices.Web.Client.Components.Clients.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Components;
using PELDERIX.Library.Abstracts;
using PELDERIX.Library.Extensions.CustomMudBlazor.Table;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Pages;

[Authorize(Policy = "IsEnabled")]
[Route("/")]
[Route("/Clients")]
public partial class Clients
{
    [Inject] private NavigationManager _navigationManager {
        set;
        get;
    } = null!;

    [Inject] private IDialogService _dialogService {
        set;
        get;
    } = null!;

    [Inject] private AuthClient _authClient {
        set;
        get;
    } = null!;

    [Inject] private ICurrentUserService _currentUser {
        set;
        get;
    } = null!;

    [Inject] private BackButtonManager _backButtonManager {
        set;
        get;
    } = null!;

    private FAServerTable<ViewClient.Response> _table = null!;

    private string _searchTerm = "";

    /// <summary>
    /// The list opens filtered to active clients.
    /// </summary>
    private int _clientStatusId = ClientStatus.ACTIVE.Value;

    private bool _showMyClientsOnly = true;

    private int _officeId = 0;

    /// <summary>
    /// Set once in OnInitialized and read by every reload to decide whether non-admins are held to
    /// their own clients.
    /// </summary>
    private bool _isAtLeastAdmin = false;

    /// <summary>
    /// Set to true when a reload starts and back to false once the response arrives.
    /// </summary>
    private bool _showTableLoading = true;

    protected override void OnInitialized()
    {
        _isAtLeastAdmin = _currentUser.IsAtLeastAdmin();
        _backButtonManager.UpdateBackButtonUrls(new FABackButtonItem("Clients", "/Clients"));
    }

    private async Task<TableData<ViewClient.Response>> ServerReloadAsync(TableState state)
    {
        _showTableLoading = true;
        ViewAllClients.Response request = state.ToRequest<ViewAllClients.Response>();
        request.SearchTerm = _searchTerm;
        // A non-admin always sends true, even if _showMyClientsOnly is false; only an admin can
        // send false.
        request.ShowMyClientsOnly = !_isAtLeastAdmin || _showMyClientsOnly;
        request.ClientStatusId = _clientStatusId;
        request.OfficeId = _officeId;

        ViewAllClients.Response? response = await _authClient.GetFromJsonAsync<ViewAllClients.Response>(
            "api/Client/ViewAll/V1", request);
        _showTableLoading = false;

        // A null response gives an empty page with a total of 0.
        return response != null
            ? new TableData<ViewClient.Response> { TotalItems = response.TotalCount, Items = response.Clients }
            : new TableData<ViewClient.Response> { TotalItems = 0, Items = Enumerable.Empty<ViewClient.Response>() };
    }

    private async Task OnSearchAsync(string value)
    {
        _searchTerm = value;
        await ReloadTable();
    }

    private async Task OnClientStatusIdDropdownChangedAsync(int value)
    {
        _clientStatusId = value;
        await ReloadTable();
    }

    private async Task OnShowAllClientsDropdownChangedAsync(int value)
    {
        // A dropdown value of 0 means only the user's clients; any other value clears the filter.
        _showMyClientsOnly = value == 0;
        await ReloadTable();
    }

    private async Task OnOfficeIdDropdownChangedAsync(int value)
    {
        _officeId = value;
        await ReloadTable();
    }

    private Task OpenCreateClientDialog()
    {
        DialogParameters parameters = new() { { "DialogContent", CreateClientDialogContent() } };
        // The dialog is shown without awaiting its result, so the table is not reloaded here.
        _dialogService.Show<FADialog>("Create Client", parameters);

        return Task.CompletedTask;
    }

    public Task ReloadTable()
    {
        // Reload makes the table call ServerReloadAsync again with its current paging and sorting
        // state.
        _table.Reload();

        return Task.CompletedTask;
    }

    private void NavigateTo(int clientId) => _navigationManager.NavigateTo($"/Clients/{clientId}");
}
