/*
 * Pages one client's contact lists from the server and opens dialogs to view, create, edit or
 * delete a list. ServerReloadAsync builds a query from the table's page, size and sort state plus
 * an optional name filter, and maps the reply to rows and a total count. OnSearch stores the term
 * and then reloads the table, so the next fetch carries the filter. Each Open method wraps a
 * content fragment in a dialog and returns a completed task without waiting for the dialog to
 * close.
 */
using System.Net.Http.Json;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.Create;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.Edit;
using static PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.View.ViewContactList;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Components.ConfirmationDeleteDialog;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View;

[Authorize(Policy = "IsEnabled")]
public partial class ContactLists : ComponentBase
{

	[Inject] private IDialogService _dialogService { get; set; } = null!;

	[Inject] private AuthClient _authClient { get; set; } = null!;
    
    [Inject] private ICurrentUserService _currentUser { get; set; } = null!;
	
	[Parameter] public int ClientId { get; set; }
	
	private FAServerTable<Response> _table = null!;
	/// <summary>
	/// An empty term means no name filter, because the name parameter is added only when the term
	/// is non-empty.
	/// </summary>
	private string _searchTerm = "";
	private bool _showTableLoading = true;
	/// <summary>
	/// Read once at initialization from the current user and not refreshed afterward.
	/// </summary>
	private bool _isViewOwn;

	protected override void OnInitialized()
	{
		_isViewOwn = _currentUser.IsViewOwn();
	}

	private async Task<TableData<Response>> ServerReloadAsync(TableState state)
	{
		_showTableLoading = true;
		
		// For ClientId 7, page 0 and pageSize 10 this gives
		// "...clientId=7&page=0&pageSize=10&sortDirection=...&sortLabel=...". A null SortLabel
		// interpolates as an empty value.
		var uri = $"api/ContactList/ViewAllByClient/V1?clientId={ClientId}&page={state.Page}&pageSize={state.PageSize}&sortDirection={state.SortDirection}&sortLabel={state.SortLabel}";
		if (!string.IsNullOrEmpty(_searchTerm))
		{
			// Escaping keeps characters such as & or = in the term from splitting the query, so
			// "a&b" is sent as "a%26b".
			uri += $"&name={Uri.EscapeDataString(_searchTerm)}";
		}
		
		ViewAllContactLists.Response contactLists = await _authClient.GetFromJsonAsync<ViewAllContactLists.Response>(uri, false);
		
		// This is reached only after the request completes; if the await throws, the flag stays
		// true.
		_showTableLoading = false;
		return new TableData<Response>
		{
			TotalItems = contactLists.TotalCount,
			Items = contactLists.ContactLists,
		};
	}
	
	private void OnSearch(string value)
	{
		// The term is stored before the reload so that ServerReloadAsync picks it up when it
		// builds the query.
		_searchTerm = value;
		ReloadTable();
	}

	public void ReloadTable()
	{
		_table.Reload();
	}

	private Task OpenViewContactListDialog(string contactListName, int contactListId)
	{
		DialogParameters<FADialog> parameters = new DialogParameters<FADialog>()
		{
			{ x => x.DialogContent, ViewContactListDialogContent(contactListId) },
		};

		_dialogService.Show<FADialog>(contactListName, parameters);

		return Task.CompletedTask;
	}
	
	private Task OpenCreateContactListDialog()
	{
		DialogParameters<FADialog> parameters = new DialogParameters<FADialog>()
		{
			{ x => x.DialogContent, CreateContactListDialogContent() },
		};

		_dialogService.Show<FADialog>("Create contact list", parameters);

		return Task.CompletedTask;
	}
	
	private Task OpenEditContactListDialog(int contactListId)
	{
		DialogParameters<FADialog> parameters = new DialogParameters<FADialog>()
		{
			{ x => x.DialogContent, EditContactListDialogContent(contactListId) },
		};

		_dialogService.Show<FADialog>("Edit contact list", parameters);

		return Task.CompletedTask;
	}

	private Task OpenAreYouSureFormDialog(int contactListId)
	{
		DialogParameters<FADialog> parameters = new DialogParameters<FADialog>()
		{
			{ x => x.DialogContent, DeleteDialogPopupContent($"api/ContactList/Delete/V1/{contactListId}") },
		};

		_dialogService.Show<FADialog>("Are you sure?", parameters);

		return Task.CompletedTask;
	}
}
