/*
 * Shows the fixed fees of one client service in a server-paged MudBlazor table, and lets users
 * create, edit and delete them through dialogs. The table calls ServerReloadAsync with its paging
 * and sort state, and that method fetches one page from the API through AuthClient. Each dialog
 * hosts a child form or a delete confirmation and gets ReloadTable as its callback. A save or
 * delete can then refresh the table through the _table reference captured during rendering.
 * _isViewOwnUser is read once in OnInitialized; when the current user service reports IsViewOwn,
 * it hides the create, edit and delete controls.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.FinancialsFixedFee.Create;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.FinancialsFixedFee.Edit;
using PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsFixedFee.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsFixedFee.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.FinancialsFixedFee;

[Authorize(Policy = "IsEnabled")]
public class FinancialsFixedFee : ComponentBase
{
    /// <summary>
    /// Set by the component reference capture during rendering, so it is null until the table has
    /// rendered once; ReloadTable depends on it.
    /// </summary>
    private FAServerTable<ViewFinancialsFixedFee.Response> _table = default!;
    [Inject] private IDialogService _dialogService { get; set; } = default!;
    [Inject] private AuthClient _authClient { get; set; } = default!;
    [Inject] private ICurrentUserService _currentUser { get; set; } = default!;
    [Parameter] public int ClientId { get; set; }
    [Parameter] public int ClientServiceId { get; set; }
    /// <summary>
    /// Read only at initialization; when true, each row gets two empty action cells and the Create
    /// button is not rendered.
    /// </summary>
    private bool _isViewOwnUser;
    /// <summary>
    /// Bound to the table's Loading parameter; it starts true so the first render shows loading
    /// before any data arrives.
    /// </summary>
    private bool _showTableLoading = true;

    protected override void OnInitialized()
    {
        _isViewOwnUser = _currentUser.IsViewOwn();
    }

    /// <summary>
    /// The table invokes this whenever it needs data: first load, paging, sorting or Reload. The
    /// query carries the client and service ids plus the table's page, page size, sort direction
    /// and sort label. For example, page 1, size 10, ascending on the Year header gives
    /// ...&amp;page=1&amp;pageSize=10&amp;sortDirection=Ascending&amp;sortLabel=year_field. The
    /// body is expected to be non-null: TotalCount sizes the pager and FinancialsFixedFees fills
    /// the rows.
    /// </summary>
    private async Task<TableData<ViewFinancialsFixedFee.Response>> ServerReloadAsync(TableState state)
    {
        _showTableLoading = true;
        var search = $"api/FinancialsFixedFee/ViewAllByClientService/V1?clientid={ClientId}&" +
                     $"clientserviceid={ClientServiceId}&page={state.Page}&pageSize={state.PageSize}" +
                     $"&sortDirection={state.SortDirection}&sortLabel={state.SortLabel}";
        var response = await _authClient.GetFromJsonAsync<ViewAllFinancialsFixedFees.Response>(search);
        _showTableLoading = false;

        return new TableData<ViewFinancialsFixedFee.Response>
        {
            TotalItems = response!.TotalCount,
            Items = response.FinancialsFixedFees
        };
    }

    /// <summary>
    /// Public so a parent can refresh the table; each dialog below receives it as the callback for
    /// after a create, edit or delete. It returns once the reload has been started, not after the
    /// new data has loaded.
    /// </summary>
    public Task ReloadTable()
    {
        _table.Reload();
        return Task.CompletedTask;
    }

    /// <summary>
    /// The dialog body is the fragment from CreateDialogContent. The method returns without waiting
    /// for the dialog to close, and the refresh comes from the child form's callback.
    /// </summary>
    private Task OpenCreateDialog()
    {
        var options = new DialogParameters { { "DialogContent", CreateDialogContent() } };
        _dialogService.Show<FADialog>("Create fixed fee", options);
        return Task.CompletedTask;
    }

    /// <summary>
    /// fixedFeeId comes from the row whose Edit button was clicked and is closed over in the edit
    /// fragment.
    /// </summary>
    private Task OpenEditDialog(int fixedFeeId)
    {
        var options = new DialogParameters { { "DialogContent", EditDialogContent(fixedFeeId) } };
        _dialogService.Show<FADialog>("Editing fixed fee", options);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Builds the delete endpoint up front, so fixedFeeId 7 with ClientId 3 gives
    /// api/FinancialsFixedFee/Delete/V1?fixedFeeId=7&amp;clientId=3. The confirmation dialog
    /// receives this URI and ReloadTable as its callback.
    /// </summary>
    private Task OpenAreYouSureFormDialog(int fixedFeeId)
    {
        var options = new DialogParameters { { "DialogContent", DeleteDialogPopupContent($"api/FinancialsFixedFee/Delete/V1?fixedFeeId={fixedFeeId}&clientId={ClientId}") } };
        _dialogService.Show<FADialog>("Are you sure?", options);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Renders the table, then a right-aligned Create button below it unless the user is in
    /// view-own mode. The integer arguments are render-tree sequence numbers that Blazor uses to
    /// match nodes between renders, so each must stay unique and unchanged at its call site.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<FAServerTable<ViewFinancialsFixedFee.Response>>(0);
        __builder.AddComponentParameter(1, "Loading", _showTableLoading);
        __builder.AddComponentParameter(2, "LoadingProgressColor", Color.Transparent);
        __builder.AddComponentParameter(3, "ServerData", new Func<TableState, Task<TableData<ViewFinancialsFixedFee.Response>>>(ServerReloadAsync));
        // Four header columns: a sortable Year, Fixed fee, and two narrow button columns that line
        // up with the Edit and Delete cells of each row.
        __builder.AddComponentParameter(4, "HeaderContent", new RenderFragment(__builder2 =>
        {
            __builder2.OpenComponent<MudTh>(5);
            __builder2.AddComponentParameter(6, "ChildContent", new RenderFragment(__builder3 =>
            {
                __builder3.OpenComponent<MudTableSortLabel<ViewFinancialsFixedFee.Response>>(7);
                // This is the value ServerReloadAsync sends as sortLabel when the user sorts by
                // year.
                __builder3.AddComponentParameter(8, "SortLabel", "year_field");
                __builder3.AddComponentParameter(9, "ChildContent", new RenderFragment(__builder4 => __builder4.AddContent(10, "Year")));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();

            __builder2.OpenComponent<MudTh>(12);
            __builder2.AddComponentParameter(13, "ChildContent", new RenderFragment(__builder3 => __builder3.AddContent(14, "Fixed fee")));
            __builder2.CloseComponent();

            __builder2.OpenComponent<MudTh>(16);
            __builder2.AddComponentParameter(17, "Class", "button-column");
            __builder2.CloseComponent();

            __builder2.OpenComponent<MudTh>(19);
            __builder2.AddComponentParameter(20, "Class", "button-column");
            __builder2.AddComponentParameter(21, "ChildContent", new RenderFragment(__builder3 => __builder3.AddContent(22, "\u00A0")));
            __builder2.CloseComponent();
        }));
        // Runs once per item on the current page; each button lambda captures that row's fixedFee,
        // so a click acts on that row's Id.
        __builder.AddComponentParameter(23, "RowTemplate", new RenderFragment<ViewFinancialsFixedFee.Response>(fixedFee => __builder2 =>
        {
            __builder2.OpenComponent<MudTd>(24);
            __builder2.AddComponentParameter(25, "DataLabel", "Year");
            __builder2.AddComponentParameter(26, "ChildContent", new RenderFragment(__builder3 => __builder3.AddContent(27, fixedFee.Year)));
            __builder2.CloseComponent();

            __builder2.OpenComponent<MudTd>(29);
            __builder2.AddComponentParameter(30, "DataLabel", "Fixed Fee");
            __builder2.AddComponentParameter(31, "ChildContent", new RenderFragment(__builder3 =>
            {
                // The pound sign and the amount are added as separate text nodes, so the amount
                // appears in its default string form with no currency formatting.
                __builder3.AddContent(32, "£");
                __builder3.AddContent(33, fixedFee.FixedFee);
            }));
            __builder2.CloseComponent();

            if (!_isViewOwnUser)
            {
                __builder2.OpenComponent<MudTd>(34);
                __builder2.AddComponentParameter(35, "Class", "pa-1 mobile-remove-before-tag");
                __builder2.AddComponentParameter(36, "ChildContent", new RenderFragment(__builder3 =>
                {
                    __builder3.OpenComponent<FAButton>(37);
                    __builder3.AddComponentParameter(38, "Color", Color.Default);
                    __builder3.AddComponentParameter(39, "StartIcon", Icons.Material.Filled.Edit);
                    __builder3.AddComponentParameter(40, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenEditDialog(fixedFee.Id)));
                    __builder3.AddComponentParameter(41, "ChildContent", new RenderFragment(__builder4 => __builder4.AddContent(42, "Edit")));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();

                __builder2.OpenComponent<MudTd>(44);
                __builder2.AddComponentParameter(45, "Class", "pa-1 mobile-remove-before-tag");
                __builder2.AddComponentParameter(46, "ChildContent", new RenderFragment(__builder3 =>
                {
                    __builder3.OpenComponent<FAButton>(47);
                    __builder3.AddComponentParameter(48, "Color", Color.Error);
                    __builder3.AddComponentParameter(49, "StartIcon", Icons.Material.Filled.Delete);
                    __builder3.AddComponentParameter(50, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenAreYouSureFormDialog(fixedFee.Id)));
                    __builder3.AddComponentParameter(51, "ChildContent", new RenderFragment(__builder4 => __builder4.AddContent(52, "Delete")));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }
            else
            {
                // These empty cells keep each row at four cells so it still lines up with the four
                // header columns when the actions are hidden.
                __builder2.OpenComponent<MudTd>(53);
                __builder2.CloseComponent();

                __builder2.OpenComponent<MudTd>(55);
                __builder2.CloseComponent();
            }
        }));
        // Stores the rendered table instance in _table for ReloadTable to use.
        __builder.AddComponentReferenceCapture(56, value => _table = (FAServerTable<ViewFinancialsFixedFee.Response>)value);
        __builder.CloseComponent();

        if (!_isViewOwnUser)
        {
            __builder.OpenComponent<MudPaper>(57);
            __builder.AddComponentParameter(58, "Class", "d-flex justify-end flex-grow-1 gap-4");
            __builder.AddComponentParameter(59, "Elevation", 0);
            __builder.AddComponentParameter(60, "ChildContent", new RenderFragment(__builder2 =>
            {
                __builder2.OpenComponent<MudItem>(61);
                __builder2.AddComponentParameter(62, "xs", 12);
                __builder2.AddComponentParameter(63, "md", 3);
                __builder2.AddComponentParameter(64, "ChildContent", new RenderFragment(__builder3 =>
                {
                    __builder3.OpenComponent<FAButton>(65);
                    __builder3.AddComponentParameter(66, "Class", "mt-4");
                    __builder3.AddComponentParameter(67, "Color", Color.Success);
                    __builder3.AddComponentParameter(68, "StartIcon", Icons.Material.Filled.Add);
                    __builder3.AddComponentParameter(69, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenCreateDialog));
                    __builder3.AddComponentParameter(70, "ChildContent", new RenderFragment(__builder4 => __builder4.AddContent(71, "Create")));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
    }

    /// <summary>
    /// ClientId and ClientServiceId are read when the fragment renders inside the dialog, and
    /// FinancialsFixedFeeAdded is wired to ReloadTable.
    /// </summary>
    public RenderFragment CreateDialogContent() => __builder2 =>
    {
        __builder2.OpenComponent<CreateFinancialsFixedFee>(72);
        __builder2.AddComponentParameter(73, "ClientId", ClientId);
        __builder2.AddComponentParameter(74, "ClientServiceId", ClientServiceId);
        __builder2.AddComponentParameter(75, "FinancialsFixedFeeAdded", EventCallback.Factory.Create(this, ReloadTable));
        __builder2.CloseComponent();
    };

    /// <summary>
    /// Unlike the create form, the edit form receives the fee id and ClientId but no
    /// ClientServiceId.
    /// </summary>
    public RenderFragment EditDialogContent(int fixedFeeId) => __builder2 =>
    {
        __builder2.OpenComponent<EditFinancialsFixedFee>(76);
        __builder2.AddComponentParameter(77, "FixedFeeId", fixedFeeId);
        __builder2.AddComponentParameter(78, "ClientId", ClientId);
        __builder2.AddComponentParameter(79, "FinancialsFixedFeeUpdated", EventCallback.Factory.Create(this, ReloadTable));
        __builder2.CloseComponent();
    };

    /// <summary>
    /// Wraps ConfirmationDeleteDialog with the prepared delete URI and ReloadTable as its
    /// EventCallback parameter.
    /// </summary>
    public RenderFragment DeleteDialogPopupContent(string uri) => __builder2 =>
    {
        __builder2.OpenComponent<ConfirmationDeleteDialog.ConfirmationDeleteDialog>(80);
        __builder2.AddComponentParameter(81, "Uri", uri);
        __builder2.AddComponentParameter(82, "EventCallback", EventCallback.Factory.Create(this, ReloadTable));
        __builder2.CloseComponent();
    };
}
