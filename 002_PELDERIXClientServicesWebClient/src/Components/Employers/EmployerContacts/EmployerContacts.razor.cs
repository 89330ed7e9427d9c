/*
 * Shows an employer's contacts in a server-paged, sortable, searchable table inside a card, built
 * through RenderTreeBuilder calls. The table calls ServerReloadAsync for each page, which turns
 * the table state, EmployerId and the current search term into a GET query. Searching, creating
 * and deleting all end in ReloadTable, which asks the captured table reference to fetch again.
 * When _currentUser.IsViewOwn() returns true at initialization, the view is read-only: no Add
 * button and no Remove column.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerContacts.Create;
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerContacts.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerContacts.Model.View;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.Library.Extensions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.ClientServices.Web.Client.Components.ConfirmationDeleteDialog;
namespace PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerContacts;

[Authorize(Policy = "IsEnabled")]
public class EmployerContacts : ComponentBase
{
    /// <summary>
    /// SVG inner markup passed to FAButton as StartIcon; AddButton uses these for the View, Remove
    /// and Add buttons.
    /// </summary>
    private const string ViewIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><rect height=\"2\" width=\"9\" x=\"13\" y=\"7\"/><rect height=\"2\" width=\"9\" x=\"13\" y=\"15\"/><rect height=\"2\" width=\"6\" x=\"16\" y=\"11\"/><polygon points=\"13,12 8,7 8,11 2,11 2,13 8,13 8,17\"/></g></g>";
    private const string RemoveIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>";
    private const string AddIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>";

    [Inject] private IDialogService _dialogService {  get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private Utils.Services.ICurrentUserService _currentUser { get; set; }
    [Inject] private AuthClient authClient { get; set; }

    /// <summary>
    /// Scopes every list query, the delete endpoint and the create dialog; it is read each time a
    /// URL or dialog is built.
    /// </summary>
    [Parameter]
    public int EmployerId { get; set; }

    /// <summary>
    /// Empty means no searchTerm parameter is sent; OnSearchAsync sets it before each reload.
    /// </summary>
    private string _searchTerm = "";
    /// <summary>
    /// Filled by the reference capture in BuildCardContent once the table has rendered; null until
    /// then.
    /// </summary>
    private FAServerTable<ViewEmployerContact.Response> _table;
    private bool _showTableLoading = true;
    /// <summary>
    /// Read once in OnInitialized; when true, the Add button, the Remove header and the Remove
    /// cells are all left out.
    /// </summary>
    private bool _isViewOwn = false;

    protected override void OnInitialized()
    {
        _isViewOwn = _currentUser.IsViewOwn();
    }

    private async Task<TableData<ViewEmployerContact.Response>> ServerReloadAsync(TableState state)
    {
        _showTableLoading = true;

        // Example: EmployerId 7, page 2, sorting by name_field ascending gives
        // employerId=7&sortDirection=Ascending&sortLabel=name_field&page=2.
        var url = $"api/EmployerContact/ViewAll/ByEmployer/V1?employerId={EmployerId}&sortDirection={state.SortDirection}&sortLabel={state.SortLabel}&page={state.Page}";

        if (!string.IsNullOrEmpty(_searchTerm))
        {
            // Escaped so spaces or ampersands in the term stay inside the value; "a&b" is sent as
            // a%26b.
            url += "&searchTerm=" + Uri.EscapeDataString(_searchTerm);
        }

        var result = await authClient.GetFromJsonAsync<ViewAllEmployerContacts.Response>(url);

        _showTableLoading = false;
        // A null body yields an empty page with a total of 0 instead of an error; otherwise
        // TotalCount sets the total item count and EmployerContacts the rows.
        return result == null ? new TableData<ViewEmployerContact.Response>() { TotalItems = 0, Items = Enumerable.Empty<ViewEmployerContact.Response>() } : new TableData<ViewEmployerContact.Response>() { TotalItems = result.TotalCount, Items = result.EmployerContacts };
    }

    private Task OpenCreateEmployerContactDialog()
    {
        var parameters = new DialogParameters
        {
            ["DialogContent"] = CreateEmployerContactDialog()
        };

        // Shown without awaiting its result; the table refresh comes from the ReloadTable callback
        // inside the dialog content.
        _dialogService.Show<FADialog>("Create employer contact", parameters);
        return Task.CompletedTask;
    }

    private async Task OnSearchAsync(string value)
    {
        // Stored first because ServerReloadAsync reads this field when the table reloads.
        _searchTerm = value;
        await ReloadTable();
    }

    private Task OpenAreYouSureFormDialog(int contactId)
    {
        var parameters = new DialogParameters
        {
            ["DialogContent"] = DeleteDialogPopupContent($"api/EmployerContact/Delete/V1?employerId={EmployerId}&contactId={contactId}")
        };

        _dialogService.Show<FADialog>("Are you sure?", parameters);
        return Task.CompletedTask;
    }

    public Task ReloadTable()
    {
        // Needs _table, so this works only after the table has rendered and its reference was
        // captured; the table then calls ServerReloadAsync again.
        _table.Reload();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Opens the contact's own page, e.g. contact 42 leads to /Contacts/42.
    /// </summary>
    private void NavigateTo(int contactId) => _navigationManager.NavigateTo($"/Contacts/{contactId}");

    /// <summary>
    /// Builds the dialog body, handing the create component this EmployerId and ReloadTable as its
    /// ReloadTable callback.
    /// </summary>
    public RenderFragment CreateEmployerContactDialog() => builder =>
    {
        builder.OpenComponent<CreateEmployerContactDialog>(0);
        builder.AddAttribute(1, "ReloadTable", EventCallback.Factory.Create(this, ReloadTable));
        builder.AddAttribute(2, "EmployerId", EmployerId);
        builder.CloseComponent();
    };

    /// <summary>
    /// Builds the confirmation body, handing it the delete endpoint as Uri and ReloadTable as its
    /// EventCallback.
    /// </summary>
    public RenderFragment DeleteDialogPopupContent(string uri) => builder =>
    {
        builder.OpenComponent<ConfirmationDeleteDialog.ConfirmationDeleteDialog>(0);
        builder.AddAttribute(1, "Uri", uri);
        builder.AddAttribute(2, "EventCallback", EventCallback.Factory.Create(this, ReloadTable));
        builder.CloseComponent();
    };

    /// <summary>
    /// Wraps everything in an FACard titled Contacts, whose MudCardContent is filled by
    /// BuildCardContent.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FACard>(0);
        builder.AddAttribute(1, "Title", "Contacts");
        builder.AddAttribute(2, "ChildContent", new RenderFragment(cardBuilder =>
        {
            cardBuilder.OpenComponent<MudCardContent>(0);
            cardBuilder.AddAttribute(1, "ChildContent", new RenderFragment(BuildCardContent));
            cardBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays out an intro line, a full-width search box, the server table and, unless _isViewOwn, an
    /// Add button; sequence numbers are fixed literals per position so Blazor can match elements
    /// between renders.
    /// </summary>
    private void BuildCardContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddAttribute(1, "Typo", Typo.body2);
        builder.AddAttribute(2, "Class", "pb-6");
        builder.AddAttribute(3, "ChildContent", new RenderFragment(textBuilder => textBuilder.AddContent(0, "This employer has the following contacts:")));
        builder.CloseComponent();

        builder.OpenComponent<MudGrid>(4);
        builder.AddAttribute(5, "Class", "mb-4");
        builder.AddAttribute(6, "ChildContent", new RenderFragment(gridBuilder =>
        {
            gridBuilder.OpenComponent<MudItem>(0);
            gridBuilder.AddAttribute(1, "xs", 12);
            gridBuilder.AddAttribute(2, "md", 12);
            gridBuilder.AddAttribute(3, "ChildContent", new RenderFragment(itemBuilder =>
            {
                itemBuilder.OpenComponent<FASearch<string>>(0);
                itemBuilder.AddAttribute(1, "StyleVariant", FAVariant.Primary);
                // Passes the current term back so the box keeps its text across re-renders;
                // SearchChanged routes edits to OnSearchAsync.
                itemBuilder.AddAttribute(2, "Search", _searchTerm);
                itemBuilder.AddAttribute(3, "SearchChanged", EventCallback.Factory.Create<string>(this, OnSearchAsync));
                itemBuilder.CloseComponent();
            }));
            gridBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FAServerTable<ViewEmployerContact.Response>>(7);
        builder.AddAttribute(8, "Loading", _showTableLoading);
        builder.AddAttribute(9, "LoadingProgressColor", Color.Transparent);
        builder.AddAttribute(10, "Class", "mb-4");
        // The table invokes this delegate whenever it needs a page, including after Reload.
        builder.AddAttribute(11, "ServerData", new Func<TableState, Task<TableData<ViewEmployerContact.Response>>>(ServerReloadAsync));
        builder.AddAttribute(12, "HeaderContent", new RenderFragment(BuildHeaderContent));
        builder.AddAttribute(13, "RowTemplate", new RenderFragment<ViewEmployerContact.Response>(BuildRow));
        // Captures the rendered table so ReloadTable can reach it.
        builder.AddComponentReferenceCapture(14, reference => _table = (FAServerTable<ViewEmployerContact.Response>)reference);
        builder.CloseComponent();

        if (!_isViewOwn)
        {
            builder.OpenComponent<MudPaper>(15);
            builder.AddAttribute(16, "Class", "d-flex justify-end flex-grow-1 gap-4 mt-4");
            builder.AddAttribute(17, "Elevation", 0);
            builder.AddAttribute(18, "ChildContent", new RenderFragment(paperBuilder =>
            {
                paperBuilder.OpenComponent<MudItem>(0);
                paperBuilder.AddAttribute(1, "xs", 12);
                paperBuilder.AddAttribute(2, "md", 3);
                paperBuilder.AddAttribute(3, "ChildContent", new RenderFragment(itemBuilder =>
                    AddButton(itemBuilder, 0, Color.Success, AddIcon, EventCallback.Factory.Create<MouseEventArgs>(this, OpenCreateEmployerContactDialog), "Add")));
                paperBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Header cells must line up with BuildRow: Name, Email, a blank View column and, only when not
    /// view-own, a blank Remove column.
    /// </summary>
    private void BuildHeaderContent(RenderTreeBuilder builder)
    {
        // These sort labels reach the server unchanged as the sortLabel query value.
        AddSortableHeader(builder, 0, "name_field", "Name");
        AddSortableHeader(builder, 1, "email_field", "Email");

        builder.OpenComponent<MudTh>(2);
        builder.AddAttribute(3, "Class", "button-column");
        builder.CloseComponent();

        if (!_isViewOwn)
        {
            builder.OpenComponent<MudTh>(4);
            builder.AddAttribute(5, "Class", "button-column");
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// OpenRegion gives the helper its own sequence range, so its inner numbers starting at 0 don't
    /// collide with the caller's; sequence only places the region in the parent.
    /// </summary>
    private static void AddSortableHeader(RenderTreeBuilder builder, int sequence, string sortLabel, string title)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudTh>(0);
        builder.AddAttribute(1, "ChildContent", new RenderFragment(headerBuilder =>
        {
            headerBuilder.OpenComponent<MudTableSortLabel<ViewEmployerContact.Response>>(0);
            headerBuilder.AddAttribute(1, "SortLabel", sortLabel);
            headerBuilder.AddAttribute(2, "ChildContent", new RenderFragment(labelBuilder => labelBuilder.AddContent(0, title)));
            headerBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Each cell's lambdas capture this row's contact, so the View and Remove buttons act on its
    /// ContactId.
    /// </summary>
    private RenderFragment BuildRow(ViewEmployerContact.Response contact) => builder =>
    {
        builder.OpenComponent<MudTd>(0);
        builder.AddAttribute(1, "DataLabel", "Name");
        builder.AddAttribute(2, "Class", "mobile-remove-before-tag justify-center");
        builder.AddAttribute(3, "ChildContent", new RenderFragment(cellBuilder =>
        {
            // Renders as first name, one space, surname.
            cellBuilder.AddContent(0, contact.Firstname);
            cellBuilder.AddContent(1, " ");
            cellBuilder.AddContent(2, contact.Surname);
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudTd>(4);
        builder.AddAttribute(5, "DataLabel", "Email");
        builder.AddAttribute(6, "ChildContent", new RenderFragment(cellBuilder => cellBuilder.AddContent(0, contact.Email)));
        builder.CloseComponent();

        builder.OpenComponent<MudTd>(7);
        builder.AddAttribute(8, "Class", "pa-1 mobile-remove-before-tag");
        builder.AddAttribute(9, "ChildContent", new RenderFragment(cellBuilder =>
            AddButton(cellBuilder, 0, Color.Default, ViewIcon, EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateTo(contact.ContactId)), "View")));
        builder.CloseComponent();

        if (!_isViewOwn)
        {
            builder.OpenComponent<MudTd>(10);
            builder.AddAttribute(11, "Class", "pa-1 mobile-remove-before-tag");
            builder.AddAttribute(12, "ChildContent", new RenderFragment(cellBuilder =>
                AddButton(cellBuilder, 0, Color.Error, RemoveIcon, EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenAreYouSureFormDialog(contact.ContactId)), "Remove")));
            builder.CloseComponent();
        }
    };

    /// <summary>
    /// Emits one FAButton with the given colour, SVG icon, click handler and label, inside a region
    /// for the same reason as AddSortableHeader.
    /// </summary>
    private static void AddButton(RenderTreeBuilder builder, int sequence, Color color, string icon, EventCallback<MouseEventArgs> onClick, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<FAButton>(0);
        builder.AddAttribute(1, "Color", color);
        builder.AddAttribute(2, "StartIcon", icon);
        builder.AddAttribute(3, "OnClick", onClick);
        builder.AddAttribute(4, "ChildContent", new RenderFragment(buttonBuilder => buttonBuilder.AddContent(0, text)));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
