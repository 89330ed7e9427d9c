/*
 * Renders a card that lists one client's conflicts in a server-paged table with a search box, and,
 * unless the current user is view-own, an Add button below the table and a Remove button on each
 * row. The table's ServerData callback builds a query from the table state, the client id and the
 * search text, then fetches one page through authClient. Search changes store the filter and
 * reload the table through the captured table reference. The create and delete dialogs each get a
 * callback to ReloadTable, so the list refreshes after they act. _isViewOwn drives the header, the
 * rows and the Add button alike, which keeps the column counts in step.
 */
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.ClientServices.Web.Client.Components.Clients.Conflict.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.Conflict.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Components.Clients.Conflict.Create;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Net.Http.Json;
using PELDERIX.ClientServices.Web.Client.Components.Clients.Conflict.Create.Model;
using DeleteDialog = PELDERIX.ClientServices.Web.Client.Components.ConfirmationDeleteDialog.ConfirmationDeleteDialog;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.Conflict
{
	[Authorize(Policy = "IsEnabled")]
	public class Conflicts : ComponentBase
	{
		/// <summary>
		/// Sends the GET request for each table page.
		/// </summary>
		[Inject] private AuthClient authClient { get; set; }
		[Inject] private ICurrentUserService _currentUser { get; set; }
		[Inject] private IDialogService _dialogService { get; set; }

		[Parameter] public int ClientId { get; set; }


		private FAServerTable<ViewConflict.Response> _table;

		/// <summary>
		/// An empty filter means no searchFilter parameter is added to the query.
		/// </summary>
		private string _searchFilter = "";
		/// <summary>
		/// Set only in OnInitialized, so it keeps the value read when the component was created.
		/// </summary>
		private bool _isViewOwn;
		/// <summary>
		/// Starts true so the table shows loading before its first fetch; ServerReloadAsync sets it
		/// on entry and clears it once the request returns.
		/// </summary>
		private bool _showTableLoading = true;


		protected override void OnInitialized()
		{
			_isViewOwn = _currentUser.IsViewOwn();
		}

		private async Task OnSearchAsync(string value)
		{
			// Stored before the reload so that ServerReloadAsync reads the new text.
			_searchFilter = value;
			await ReloadTable();
		}

		private async Task<TableData<ViewConflict.Response>> ServerReloadAsync(TableState state)
		{
			_showTableLoading = true;
			// Example: ClientId 7, page 0, page size 10, sort label "surname_field" and an
			// ascending sort give
			// "...?clientId=7&sortDirection=Ascending&sortLabel=surname_field&page=0&pageSize=10";
			// a null SortLabel becomes an empty value.
			var uri = $"api/Conflict/ViewAll/ByClient/V1?clientId={ClientId}&sortDirection={state.SortDirection}&sortLabel={state.SortLabel}&page={state.Page}&pageSize={state.PageSize}";

			// The text is escaped so that spaces or '&' cannot break the query, for example "a
			// b&c" becomes "a%20b%26c".
			if (!string.IsNullOrEmpty(_searchFilter))
				uri += $"&searchFilter={Uri.EscapeDataString(_searchFilter)}";

			var response = await authClient.GetFromJsonAsync<ViewAllConflicts.Response>(uri);
			// Reached only when the request returns; if the call throws, the exception propagates
			// and the loading flag stays set.
			_showTableLoading = false;

			// A null body yields an empty page with TotalItems 0 instead of passing null to the
			// table.
			return (response == null)
			? new TableData<ViewConflict.Response>() { TotalItems = 0, Items = Enumerable.Empty<ViewConflict.Response>() }
			: new TableData<ViewConflict.Response>() { TotalItems = response.TotalCount, Items = response.Conflicts };
		}

		/// <summary>
		/// Depends on _table, which is assigned by the reference capture during rendering; it
		/// returns a completed Task so it can serve as an EventCallback target.
		/// </summary>
		public Task ReloadTable()
		{
			_table.Reload();
			return Task.CompletedTask;
		}

		private Task OpenAreYouSureFormDialog(int conflictId)
		{
			// The delete URI carries the row's conflict id and is handed to DeleteDialog through
			// the FADialog content fragment.
			var parameters = new DialogParameters()
			{
				["DialogContent"] = DeleteDialogPopupContent($"api/Conflict/Delete/V1?conflictId={conflictId}")
			};

			// The dialog result is not awaited; the table refreshes only through the ReloadTable
			// callback given to the dialog.
			_dialogService.Show<FADialog>("Are you sure?", parameters);

			return Task.CompletedTask;
		}

		private Task OpenCreateConflictDialog()
		{
			var parameters = new DialogParameters()
			{
				["DialogContent"] = CreateConflictDialogContent()
			};

			_dialogService.Show<FADialog>("Add conflict", parameters);

			return Task.CompletedTask;
		}

		/// <summary>
		/// Sequence numbers are fixed literals so the render diff can match frames across renders;
		/// they must not be computed at runtime.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<FACard>(0);
			builder.AddAttribute(1, "Title", "Conflicts");
			builder.AddAttribute(2, "Class", "mt-4");
			builder.AddAttribute(3, "ChildContent", (RenderFragment)CardContent);
			builder.CloseComponent();
		}

		private void CardContent(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudGrid>(0);
			builder.AddAttribute(1, "Class", "mb-4");
			builder.AddAttribute(2, "ChildContent", (RenderFragment)(grid =>
			{
				grid.OpenComponent<MudItem>(0);
				grid.AddAttribute(1, "xs", 12);
				grid.AddAttribute(2, "md", 12);
				grid.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
				{
					item.OpenComponent<FASearch<string>>(0);
					item.AddAttribute(1, "StyleVariant", FAVariant.Primary);
					item.AddAttribute(2, "Search", _searchFilter);
					item.AddAttribute(3, "SearchChanged", EventCallback.Factory.Create<string>(this, OnSearchAsync));
					item.CloseComponent();
				}));
				grid.CloseComponent();
			}));
			builder.CloseComponent();

			// Sequence numbering continues from the grid above because both components are built
			// on the same builder.
			builder.OpenComponent<FAServerTable<ViewConflict.Response>>(3);
			builder.AddAttribute(4, "Loading", _showTableLoading);
			builder.AddAttribute(5, "LoadingProgressColor", Color.Transparent);
			builder.AddAttribute(6, "Class", "mb-4");
			builder.AddAttribute(7, "ServerData", new Func<TableState, Task<TableData<ViewConflict.Response>>>(ServerReloadAsync));
			builder.AddAttribute(8, "HeaderContent", (RenderFragment)TableHeader);
			builder.AddAttribute(9, "RowTemplate", (RenderFragment<ViewConflict.Response>)TableRow);
			// Keeps the table instance so ReloadTable can call Reload on it.
			builder.AddComponentReferenceCapture(10, value => _table = (FAServerTable<ViewConflict.Response>)value);
			builder.CloseComponent();

			if (!_isViewOwn)
			{
				builder.OpenComponent<MudPaper>(11);
				builder.AddAttribute(12, "Class", "d-flex justify-end flex-grow-1 gap-4 mt-4");
				builder.AddAttribute(13, "Elevation", 0);
				builder.AddAttribute(14, "ChildContent", (RenderFragment)(paper =>
				{
					paper.OpenComponent<MudItem>(0);
					paper.AddAttribute(1, "xs", 12);
					paper.AddAttribute(2, "md", 3);
					paper.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
					{
						item.OpenComponent<FAButton>(0);
						item.AddAttribute(1, "Color", Color.Success);
						item.AddAttribute(2, "StartIcon", Icons.Material.Filled.Add);
						item.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenCreateConflictDialog));
						item.AddAttribute(4, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Add")));
						item.CloseComponent();
					}));
					paper.CloseComponent();
				}));
				builder.CloseComponent();
			}
		}

		/// <summary>
		/// The header must match TableRow: three sortable columns, plus an empty action header only
		/// when the user is not view-own.
		/// </summary>
		private void TableHeader(RenderTreeBuilder builder)
		{
			AddSortHeader(builder, 0, "firstname_field", "Firstname");
			AddSortHeader(builder, 1, "surname_field", "Surname");
			AddSortHeader(builder, 2, "email_field", "Email");

			if (!_isViewOwn)
			{
				builder.OpenComponent<MudTh>(3);
				builder.AddAttribute(4, "Class", "button-column-collapse");
				builder.CloseComponent();
			}
		}

		/// <summary>
		/// OpenRegion gives each call its own sequence space, so the inner literals 0 to 2 do not
		/// clash between repeated calls; the outer sequence tells the regions apart.
		/// </summary>
		private static void AddSortHeader(RenderTreeBuilder builder, int sequence, string sortLabel, string title)
		{
			builder.OpenRegion(sequence);
			builder.OpenComponent<MudTh>(0);
			builder.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
			{
				header.OpenComponent<MudTableSortLabel<ViewConflict.Response>>(0);
				// This label is what the table state returns as SortLabel, and it goes into the
				// query's sortLabel parameter.
				header.AddAttribute(1, "SortLabel", sortLabel);
				header.AddAttribute(2, "ChildContent", (RenderFragment)(label => label.AddContent(0, title)));
				header.CloseComponent();
			}));
			builder.CloseComponent();
			builder.CloseRegion();
		}

		/// <summary>
		/// Builds one fragment per row; the row object is captured so the Remove button acts on
		/// that row's Id.
		/// </summary>
		private RenderFragment TableRow(ViewConflict.Response conflict) => builder =>
		{
			AddCell(builder, 0, "Firstname", conflict.Firstname);
			AddCell(builder, 1, "Surname", conflict.Surname);
			AddCell(builder, 2, "Email", conflict.Email);

			if (!_isViewOwn)
			{
				builder.OpenComponent<MudTd>(3);
				builder.AddAttribute(4, "Class", "pa-1 mobile-remove-before-tag");
				builder.AddAttribute(5, "ChildContent", (RenderFragment)(cell =>
				{
					cell.OpenComponent<FAButton>(0);
					cell.AddAttribute(1, "Class", "button-cell-icon-only");
					cell.AddAttribute(2, "Color", Color.Error);
					cell.AddAttribute(3, "StartIcon", Icons.Material.Filled.Remove);
					cell.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenAreYouSureFormDialog(conflict.Id)));
					// Fixed markup is added raw so the label keeps its "button-text" span.
					cell.AddAttribute(5, "ChildContent", (RenderFragment)(button => button.AddMarkupContent(0, "<span class=\"button-text\">Remove</span>")));
					cell.CloseComponent();
				}));
				builder.CloseComponent();
			}
		};

		/// <summary>
		/// Uses the same region approach as AddSortHeader; DataLabel gives MudTd the column name
		/// for each cell.
		/// </summary>
		private static void AddCell(RenderTreeBuilder builder, int sequence, string dataLabel, string value)
		{
			builder.OpenRegion(sequence);
			builder.OpenComponent<MudTd>(0);
			builder.AddAttribute(1, "DataLabel", dataLabel);
			builder.AddAttribute(2, "ChildContent", (RenderFragment)(cell => cell.AddContent(0, value)));
			builder.CloseComponent();
			builder.CloseRegion();
		}

		/// <summary>
		/// Passes the client id and the ReloadTable callback to the create dialog, so new conflicts
		/// are added for this client and the list then refreshes.
		/// </summary>
		public RenderFragment CreateConflictDialogContent() => builder =>
		{
			builder.OpenComponent<CreateConflictDialog>(0);
			builder.AddAttribute(1, "ClientId", ClientId);
			builder.AddAttribute(2, "ReloadTable", EventCallback.Factory.Create(this, ReloadTable));
			builder.CloseComponent();
		};

		/// <summary>
		/// Forwards the prebuilt delete URI and the ReloadTable callback to the confirmation
		/// dialog.
		/// </summary>
		public RenderFragment DeleteDialogPopupContent(string uri) => builder =>
		{
			builder.OpenComponent<DeleteDialog>(0);
			builder.AddAttribute(1, "Uri", uri);
			builder.AddAttribute(2, "EventCallback", EventCallback.Factory.Create(this, ReloadTable));
			builder.CloseComponent();
		};
	}
}
