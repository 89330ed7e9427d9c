/*
 * Shows the contact lists a contact belongs to in a server-paged table grouped by client name, and
 * opens dialogs to add the contact to a list or to delete by id. The table calls ServerReloadAsync
 * with its page state, and that method queries the API with ContactId, page and page size, then
 * maps the reply into table rows. _showTableLoading is raised before each request and lowered
 * after it returns. Dialogs go through the dialog service with content built by the component, and
 * ReloadTable asks the table to load again.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.ContactLists.ContactListMember;
using PELDERIX.ClientServices.Web.Client.Components.ConfirmationDeleteDialog;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Components;
using PELDERIX.Library.Abstracts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.WebUtilities;
using MudBlazor;
using System.Net.Http.Json;
using System.Text.Json;

namespace PELDERIX.ClientServices.Web.Client.Components.Contacts.ContactLists;

[Authorize(Policy = "IsEnabled")]
public partial class ContactContactLists
{
    [Inject] AuthClient _authClient { get; set; } = null!;
    [Parameter] public int ContactId { get; set; }

    [Inject] IDialogService _dialogService { get; set; } = null!;
    [Inject] ICurrentUserService _currentUser { get; set; } = null!;

    private FAServerTable<ViewContactList.Response> _table = null!;
    private bool _isViewOwn;
    private bool _showTableLoading = true;

    /// <summary>
    /// Rows are grouped by ClientName, and each group can be collapsed and starts expanded.
    /// </summary>
    private readonly TableGroupDefinition<ViewContactList.Response> _groupDefinition = new()
    {
        Expandable = true,
        IsInitiallyExpanded = true,
        Selector = e => e.ClientName,
        GroupName = "",
    };
    public IDialogReference DialogRef = null!;

    #region Load Data
    protected override void OnInitialized()
    {
        // Read once at initialization, so a change to the user's permissions is not seen while the
        // component lives.
        _isViewOwn = _currentUser.IsViewOwn();
    }

    private async Task<TableData<ViewContactList.Response>> ServerReloadAsync(TableState state)
    {
        _showTableLoading = true;
        // Paging happens on the server: a table state of page 2 with size 10 becomes
        // page=2&pageSize=10.
        var uri = $"api/ContactList/ViewAll/ByContact/V1?contactId={ContactId}&page={state.Page}&pageSize={state.PageSize}";
        var response = await _authClient.GetFromJsonAsync<ViewAllContactLists.Response>(uri, false);
        _showTableLoading = false;
        // A null reply gives an empty table with a zero total. Sorting by ClientName only reorders
        // the returned page, so order holds within a page and not across pages, while TotalItems
        // takes the server's count to drive the pager.
        return response == null
            ? new TableData<ViewContactList.Response> { TotalItems = 0, Items = [] }
            : new TableData<ViewContactList.Response>
            {
                TotalItems = response.TotalCount,
                Items = response.ContactLists.OrderBy(x => x.ClientName)
            };
    }
    #endregion

    #region Edit ContactList
    private Task OpenAddContactListMember()
    {
        DialogParameters parameters = new()
        {
            ["DialogContent"] = OpenAddContactListMemberDialog(),
        };

        // The dialog reference is not kept, and the method returns at once without waiting for the
        // dialog to close.
        _dialogService.Show<FADialog>("Add contact to contact list", parameters);
        return Task.CompletedTask;
    }

    public Task ReloadTable()
    {
        // Reload is not awaited, so the returned task completes before the reload finishes.
        _table.Reload();
        return Task.CompletedTask;
    }
    #endregion

    #region Delete ContactList
    private Task OpenAreYouSureFormDialog(int contactListId)
    {
        // The given id goes into the path of the delete endpoint, and the dialog content receives
        // the full URI.
        var uri = $"api/ContactListMember/Delete/V1/{contactListId}";

        DialogParameters parameters = new()
        {
            ["DialogContent"] = DeleteDialogPopupContent(uri),
        };

        _dialogService.Show<FADialog>("Are you sure?", parameters);
        return Task.CompletedTask;
    }
    #endregion
}
