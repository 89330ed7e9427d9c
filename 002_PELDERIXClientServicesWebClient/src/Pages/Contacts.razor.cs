/*
 * Backs the contacts list page. A server-paged table asks ServerReloadAsync for each page, which
 * builds the API query from the table's page, size and sort plus the current search term.
 * Searching stores the term and reloads the table, so the next fetch carries it. The page also
 * opens a create-contact dialog and moves to a contact's own page. On initialisation it reads the
 * user's IsViewOwn flag and resets the back button to this list.
 */
using PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Pages;

[Authorize(Policy = "IsEnabled")]
[Route("/Contacts")]
public partial class Contacts
{
    [Inject] private NavigationManager _navigationManager { get; set; } = null!;

    [Inject] private IDialogService _dialogService { get; set; } = null!;

    [Inject] private AuthClient _authClient { get; set; } = null!;

    [Inject] private ICurrentUserService _currentUser { get; set; } = null!;

    [Inject] private BackButtonManager _backButtonManager { get; set; } = null!;

    private FAServerTable<ViewContact.Response> _table = null!;

    private string _searchTerm = "";

    private bool _isViewOwn;

    private bool _showTableLoading = true;

    protected override void OnInitialized()
    {
        _isViewOwn = _currentUser.IsViewOwn();
        _backButtonManager.UpdateBackButtonUrls(new FABackButtonItem("Contacts", "/Contacts"));
    }

    private async Task<TableData<ViewContact.Response>> ServerReloadAsync(TableState state)
    {
        // Set before the request and cleared once it returns, so the table shows as loading only
        // while a page is being fetched.
        _showTableLoading = true;
        // A null sort label goes as an empty value, and the direction goes as its enum name. For
        // example, the first page of ten unsorted rows gives
        // page=0&pageSize=10&sortLabel=&sortDirection=None.
        var url = $"api/Contact/ViewAll/V1?page={state.Page}&pageSize={state.PageSize}&sortLabel={state.SortLabel}&sortDirection={state.SortDirection}";

        if (!string.IsNullOrEmpty(_searchTerm))
        {
            // Escaping stops a term such as a&b from splitting into extra query parameters.
            url += $"&searchFilter={Uri.EscapeDataString(_searchTerm)}";
        }

        var response = await _authClient.GetFromJsonAsync<ViewAllContacts.Response>(url);
        _showTableLoading = false;

        // A null response or a null Contacts list gives an empty table with a total of 0.
        return response?.Contacts != null
            ? new TableData<ViewContact.Response> { TotalItems = response.TotalCount, Items = response.Contacts }
            : new TableData<ViewContact.Response> { TotalItems = 0, Items = Enumerable.Empty<ViewContact.Response>() };
    }

    private async Task OnSearchAsync(string value)
    {
        _searchTerm = value;
        // The reload makes the table call ServerReloadAsync again, which then picks up the new
        // term.
        await ReloadTable();
    }

    private Task OpenCreateContactDialog()
    {
        // The dialog body is the fragment from CreateContactDialogContent, passed as FADialog's
        // DialogContent parameter. Show is not awaited, so this returns while the dialog is still
        // open.
        DialogParameters parameters = new() { { "DialogContent", CreateContactDialogContent() } };
        _dialogService.Show<FADialog>("Create Contact", parameters);

        return Task.CompletedTask;
    }

    public Task ReloadTable()
    {
        _table.Reload();

        return Task.CompletedTask;
    }

    private void NavigateTo(int contactId) => _navigationManager.NavigateTo($"/Contacts/{contactId}");
}
