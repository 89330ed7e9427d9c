/*
 * Renders a card listing an employer's schemes in a server-paged table, with search, a View button
 * on each row and, for users who may edit, Remove and Add buttons. The table calls
 * ServerReloadAsync with its page state. That method builds a GET URI from EmployerId, the page
 * and the current search term, then maps the JSON reply into table data. Searching, deleting and
 * creating each end by calling ReloadTable, which asks the captured table instance to fetch again,
 * so the table must have rendered first. The view-own flag, read once at initialization, hides the
 * editing controls.
 */
using PELDERIX.ClientServices.Web.Client.Components.ConfirmationDeleteDialog;
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.Create;
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Net.Http.Json;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.View;

/// <summary>
/// Access to the component is gated by the IsEnabled authorization policy.
/// </summary>
[Authorize(Policy = "IsEnabled")]
public class EmployerSchemes : ComponentBase
{
    /// <summary>
    /// SVG markup strings handed to the buttons as their StartIcon.
    /// </summary>
    private const string ViewIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><rect height=\"2\" width=\"9\" x=\"13\" y=\"7\"/><rect height=\"2\" width=\"9\" x=\"13\" y=\"15\"/><rect height=\"2\" width=\"6\" x=\"16\" y=\"11\"/><polygon points=\"13,12 8,7 8,11 2,11 2,13 8,13 8,17\"/></g></g>";
    private const string RemoveIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>";
    private const string AddIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>";

    /// <summary>
    /// Used for every GET issued by the table; deletes and creates go through the dialogs instead.
    /// </summary>
    [Inject] private AuthClient authClient { get; set; } = null!;
    [Inject] private IDialogService _dialogService { get; set; } = null!;
    [Inject] private NavigationManager _navigationManager { get; set; } = null!;
    [Inject] private ICurrentUserService _currentUser { get; set; } = null!;

    [Parameter]
    public int EmployerId { get; set; }

    [Parameter]
    public EmployerType EmployerType { get; set; }

    private FAServerTable<ViewEmployerScheme.Response> _table = null!;
    /// <summary>
    /// Starts empty, so the first load sends no searchTerm parameter.
    /// </summary>
    private string? _searchTerm = "";
    /// <summary>
    /// Starts true so the table shows as loading before its first fetch completes.
    /// </summary>
    private bool _showTableLoading = true;

    /// <summary>
    /// Assigned only in OnInitialized, so it keeps its first value for the life of this component
    /// instance.
    /// </summary>
    bool _isViewOwn;

    protected override void OnInitialized() 
    { 
        _isViewOwn = _currentUser.IsViewOwn(); 
    }

    private async Task<TableData<ViewEmployerScheme.Response>> ServerReloadAsync(TableState state)
    {
        _showTableLoading = true;
        
        // Trustee employers are served by a separate endpoint. For example, EmployerId 7 on table
        // page 2 gives "...?employerId=7&page=2" on either path.
        string uri = EmployerType.Value != EmployerType.TRUSTEE.Value ?
            $"api/EmployerScheme/ViewAll/ByEmployer/V1?employerId={EmployerId}&page={state.Page}"
            : $"api/Employer/ViewAll/EmployerTrusteeSchemes/V1?employerId={EmployerId}&page={state.Page}";

        if (!string.IsNullOrEmpty(_searchTerm))
        {
            // Escaping keeps characters such as & or spaces from breaking the query, so a term of
            // "a&b" is sent as "a%26b". Null and empty terms add nothing.
            uri += "&searchTerm=" + Uri.EscapeDataString(_searchTerm);
        }

        var data = await authClient.GetFromJsonAsync<ViewAllEmployerSchemes.Response>(uri);

        // The cleared flag reaches the table through its Loading parameter on the next render.
        _showTableLoading = false;

        // A null body yields an empty page with a total of zero, so the table never receives null
        // items.
        return
            data is null ? new TableData<ViewEmployerScheme.Response> { TotalItems = 0, Items = Enumerable.Empty<ViewEmployerScheme.Response>() }
            : new TableData<ViewEmployerScheme.Response> { TotalItems = data.TotalCount, Items = data.EmployerSchemes };
    }

    private Task OpenCreateEmployerSchemeDialog()
    {
        // The dialog body is the CreateEmployerSchemeDialog fragment, which is given ReloadTable,
        // so the list is refreshed from inside the dialog rather than here.
        var options = new DialogParameters { { "DialogContent", CreateEmployerSchemeDialog() } };

        _dialogService.Show<FADialog>("Create employer scheme", options);
        // Returns at once without waiting for the dialog to close.
        return Task.CompletedTask;
    }

    private async Task OnSearchAsync(string value)
    {
        // Stored before reloading because ServerReloadAsync reads this field rather than taking
        // the term as an argument.
        _searchTerm = value;
        await ReloadTable();
    }

    private Task OpenAreYouSureFormDialog(int schemeId)
    {
        // The delete URI carries both the employer and scheme ids. The confirmation dialog
        // receives it together with ReloadTable.
        var options = new DialogParameters { { "DialogContent", DeleteDialogPopupContent($"api/EmployerScheme/Delete/V1?employerId={EmployerId}&schemeId={schemeId}") } };

        _dialogService.Show<FADialog>("Are you sure?", options);
        return Task.CompletedTask;
    }

    public Task ReloadTable()
    {
        // _table is set by the reference capture in CardContent, so this call only works after the
        // table's first render.
        _table.Reload();
        return Task.CompletedTask;
    }

    private void NavigateTo(int schemeId)
    {
        _navigationManager.NavigateTo($"/Schemes/{schemeId}");
    }

    /// <summary>
    /// Sequence numbers are fixed literals so the renderer can match frames between renders. They
    /// stay distinct across this component's nested fragments.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FACard>(0);
        builder.AddComponentParameter(1, "Title", "Schemes");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<MudCardContent>(3);
            card.AddAttribute(4, "ChildContent", CardContent());
            card.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private RenderFragment CardContent() => builder =>
    {
        builder.OpenComponent<MudText>(5);
        builder.AddComponentParameter(6, "Typo", Typo.body1);
        builder.AddComponentParameter(7, "Class", "pb-6");
        // The intro text switches with the employer type, matching the endpoint choice in
        // ServerReloadAsync.
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(text => text.AddContent(9,
            EmployerType != EmployerType.TRUSTEE
                ? "This employer has the following schemes:"
                : "These are the schemes that employees of this firm act as Trustees:")));
        builder.CloseComponent();

        builder.OpenComponent<MudGrid>(11);
        builder.AddComponentParameter(12, "Class", "mb-4");
        builder.AddAttribute(13, "ChildContent", SearchBar());
        builder.CloseComponent();

        builder.OpenComponent<FAServerTable<ViewEmployerScheme.Response>>(23);
        builder.AddComponentParameter(24, "Loading", _showTableLoading);
        builder.AddComponentParameter(25, "Color", Color.Transparent);
        builder.AddComponentParameter(26, "Class", "mb-4");
        // The table invokes this delegate itself on first load, on paging and on Reload.
        builder.AddComponentParameter(27, "ServerData", new Func<TableState, Task<TableData<ViewEmployerScheme.Response>>>(ServerReloadAsync));
        builder.AddComponentParameter(28, "HeaderContent", TableHeader());
        builder.AddComponentParameter(37, "RowTemplate", (RenderFragment<ViewEmployerScheme.Response>)TableRow);
        // Holds the live table instance so ReloadTable can trigger a fresh server fetch.
        builder.AddComponentReferenceCapture(62, table => _table = (FAServerTable<ViewEmployerScheme.Response>)table);
        builder.CloseComponent();

        // Adding is offered only for non-trustee employers and only to users without the view-own
        // restriction.
        if (EmployerType != EmployerType.TRUSTEE && !_isViewOwn)
        {
            builder.OpenComponent<MudPaper>(63);
            builder.AddComponentParameter(64, "Class", "d-flex justify-end flex-grow-1 gap-4 mt-4");
            builder.AddComponentParameter(65, "Elevation", 0);
            builder.AddAttribute(66, "ChildContent", AddButton());
            builder.CloseComponent();
        }
    };

    private RenderFragment SearchBar() => builder =>
    {
        builder.OpenComponent<MudItem>(14);
        builder.AddComponentParameter(15, "xs", 12);
        builder.AddComponentParameter(16, "md", 12);
        builder.AddAttribute(17, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<FASearch<string>>(18);
            item.AddComponentParameter(19, "StyleVariant", FAVariant.Primary);
            item.AddComponentParameter(20, "Search", _searchTerm);
            item.AddComponentParameter(21, "SearchChanged", EventCallback.Factory.Create<string>(this, OnSearchAsync));
            item.CloseComponent();
        }));
        builder.CloseComponent();
    };

    private RenderFragment TableHeader() => builder =>
    {
        builder.OpenComponent<MudTh>(29);
        builder.AddAttribute(30, "ChildContent", (RenderFragment)(header => header.AddContent(31, "Name")));
        builder.CloseComponent();

        builder.OpenComponent<MudTh>(33);
        builder.AddComponentParameter(34, "Class", "button-column");
        builder.CloseComponent();

        // The third header cell exists only when TableRow also emits the Remove cell, which keeps
        // the header and row column counts equal.
        if (!_isViewOwn)
        {
            builder.OpenComponent<MudTh>(35);
            builder.AddComponentParameter(36, "Class", "button-column");
            builder.CloseComponent();
        }
    };

    private RenderFragment TableRow(ViewEmployerScheme.Response scheme) => builder =>
    {
        builder.OpenComponent<MudTd>(38);
        builder.AddComponentParameter(39, "DataLabel", "Name");
        builder.AddComponentParameter(40, "Class", "mobile-remove-before-tag justify-center");
        builder.AddAttribute(41, "ChildContent", (RenderFragment)(cell => cell.AddContent(42, scheme.Scheme.Name)));
        builder.CloseComponent();

        builder.OpenComponent<MudTd>(44);
        builder.AddComponentParameter(45, "Class", "pa-1 mobile-remove-before-tag");
        builder.AddAttribute(46, "ChildContent", (RenderFragment)(cell =>
        {
            cell.OpenComponent<FAButton>(47);
            cell.AddComponentParameter(48, "Color", Color.Default);
            cell.AddComponentParameter(49, "StartIcon", ViewIcon);
            // Each lambda captures its row's scheme, so the button acts on that row's SchemeId.
            cell.AddComponentParameter(50, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateTo(scheme.SchemeId)));
            cell.AddAttribute(51, "ChildContent", (RenderFragment)(button => button.AddContent(52, "View")));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        // Same condition as the third header cell in TableHeader. Both must change together or the
        // columns misalign.
        if (!_isViewOwn)
        {
            builder.OpenComponent<MudTd>(53);
            builder.AddComponentParameter(54, "Class", "pa-1 mobile-remove-before-tag");
            builder.AddAttribute(55, "ChildContent", (RenderFragment)(cell =>
            {
                cell.OpenComponent<FAButton>(56);
                cell.AddComponentParameter(57, "Color", Color.Error);
                cell.AddComponentParameter(58, "StartIcon", RemoveIcon);
                // Only opens the confirmation. The actual delete and the table refresh happen
                // inside ConfirmationDeleteDialog.
                cell.AddComponentParameter(59, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => OpenAreYouSureFormDialog(scheme.SchemeId))));
                cell.AddAttribute(60, "ChildContent", (RenderFragment)(button => button.AddContent(61, "Remove")));
                cell.CloseComponent();
            }));
            builder.CloseComponent();
        }
    };

    private RenderFragment AddButton() => builder =>
    {
        builder.OpenComponent<MudItem>(67);
        builder.AddComponentParameter(68, "xs", 12);
        builder.AddComponentParameter(69, "md", 3);
        builder.AddAttribute(70, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<FAButton>(71);
            item.AddComponentParameter(72, "Color", Color.Success);
            item.AddComponentParameter(73, "StartIcon", AddIcon);
            item.AddComponentParameter(74, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(OpenCreateEmployerSchemeDialog)));
            item.AddAttribute(75, "ChildContent", (RenderFragment)(button => button.AddContent(76, "Add")));
            item.CloseComponent();
        }));
        builder.CloseComponent();
    };

    public RenderFragment DeleteDialogPopupContent(string uri) => builder =>
    {
        // Shown through the dialog service as FADialog content rather than rendered in this
        // component's own tree.
        builder.OpenComponent<ConfirmationDeleteDialog.ConfirmationDeleteDialog>(0);
        builder.AddComponentParameter(1, "Uri", uri);
        builder.AddComponentParameter(2, "EventCallback", EventCallback.Factory.Create(this, ReloadTable));
        builder.CloseComponent();
    };

    public RenderFragment CreateEmployerSchemeDialog() => builder =>
    {
        builder.OpenComponent<CreateEmployerSchemeDialog>(0);
        // The create dialog receives EmployerId and ReloadTable so it can refresh this list.
        builder.AddComponentParameter(1, "ReloadTable", EventCallback.Factory.Create(this, ReloadTable));
        builder.AddComponentParameter(2, "EmployerId", EmployerId);
        builder.CloseComponent();
    };
}
