/*
 * Shows the employers linked to one scheme in a server-paged table, with a View button per row
 * and, for users not limited by IsViewOwn, Remove and Add actions. The table pulls each page
 * through ServerReloadAsync, which queries the API by SchemeId and page state. Remove and Add each
 * open an FADialog holding a child component that receives ReloadTable as a callback, so the table
 * can fetch again after a change. _isViewOwn is set once in OnInitialized and decides, on every
 * render, whether the header cell, the row cell and the Add button are built.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.Employers;

[Authorize(Policy = "IsEnabled")]
public class SchemeEmployers : ComponentBase
{
    /// <summary>
    /// Used in the list query, the delete URI and the create dialog, so one value decides which
    /// scheme every request acts on.
    /// </summary>
    [Parameter] public int SchemeId { get; set; }
    [CascadingParameter] private MudDialogInstance? _mudDialog { get; set; } = default!;
    [Inject] private AuthClient _authClient { get; set; } = default!;
    [Inject] private IDialogService _dialogService { get; set; } = default!;
    [Inject] private NavigationManager _navigationManager { get; set; } = default!;
    [Inject] private ICurrentUserService _currentUser { get; set; } = default!;

    /// <summary>
    /// Filled by the reference capture while the table is rendered; it stays null until the first
    /// render has run.
    /// </summary>
    private FAServerTable<ViewEmployerScheme.Response>? _table;
    /// <summary>
    /// Starts true so the table's first render is marked as loading before any data has arrived.
    /// </summary>
    private bool _showTableLoading = true;
    /// <summary>
    /// Read only in OnInitialized, so a change to the user's rights shows only once the component
    /// is created again.
    /// </summary>
    private bool _isViewOwn;

    protected override void OnInitialized()
    {
        _isViewOwn = _currentUser.IsViewOwn();
    }

    /// <summary>
    /// Called by the table with its page index and page size, e.g. page 2 and size 10 give
    /// "...&amp;page=2&amp;pageSize=10". Sorting by employer name happens here, inside the returned
    /// page only, so order across pages follows whatever order the API pages in.
    /// </summary>
    private async Task<TableData<ViewEmployerScheme.Response>> ServerReloadAsync(TableState state)
    {
        // These flag writes alone do not re-render this component, so the Loading value passed to
        // the table changes only on this component's next render.
        _showTableLoading = true;

        var uri = $"api/EmployerScheme/ViewAll/ByScheme/V1?schemeId={SchemeId}&page={state.Page}&pageSize={state.PageSize}";
        var result = await _authClient.GetFromJsonAsync<ViewAllEmployerSchemes.Response>(uri);

        _showTableLoading = false;

        // A null result becomes an empty page with a total of zero, so the table shows no rows
        // instead of failing on a missing list.
        return result == null ? new TableData<ViewEmployerScheme.Response>
        {
            TotalItems = 0,
            Items = Enumerable.Empty<ViewEmployerScheme.Response>()
        } : new TableData<ViewEmployerScheme.Response>
        {
            TotalItems = result.TotalCount,
            Items = result.EmployerSchemes.OrderBy(x => x.Employer.Name)
        };
    }

    /// <summary>
    /// Passed as the callback to both dialogs. It needs _table to have been captured, and it
    /// returns a completed task without waiting for the table's reload to finish.
    /// </summary>
    public Task ReloadTable()
    {
        _table!.Reload();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Builds the delete URI from the row's employer and this scheme, e.g. employer 7 in scheme 3
    /// gives "api/EmployerScheme/Delete/V1?employerId=7&amp;schemeId=3". No request is sent here;
    /// the confirmation dialog receives the URI.
    /// </summary>
    private Task OpenAreYouSureFormDialog(int employerId)
    {
        DialogParameters parameters = new()
        {
            {"DialogContent", DeleteDialogPopupContent($"api/EmployerScheme/Delete/V1?employerId={employerId}&schemeId={SchemeId}")}
        };
        // The dialog reference is not kept or awaited, so this returns at once and the dialog's
        // outcome reaches this component only through ReloadTable.
        _dialogService.Show<FADialog>("Are you sure?", parameters);
        return Task.CompletedTask;
    }

    void NavigateTo(int employerId)
    {
        // Moves within the app without a full page load and adds a history entry, because replace
        // is false.
        _navigationManager.NavigateTo($"/Employers/{employerId}", forceLoad: false, replace: false);
    }

    private Task OpenCreateEmployerSchemeDialog()
    {
        var parameters = new DialogParameters
        {
            {"DialogContent", ViewCreateEmployerScheme()}
        };

        _dialogService.Show<FADialog>("Add employer scheme", parameters);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Sequence numbers 66 to 68 belong to this separate fragment, which the dialog renders with
    /// its own builder, apart from the card's tree.
    /// </summary>
    public RenderFragment ViewCreateEmployerScheme() => builder =>
    {
        builder.OpenComponent<CreateEmployerSchemeDialog>(66);
        builder.AddComponentParameter(67, "SchemeId", SchemeId);
        builder.AddComponentParameter(68, "ReloadTable", EventCallback.Factory.Create(this, ReloadTable));
        builder.CloseComponent();
    };

    /// <summary>
    /// Built per click with the URI already fixed, so each dialog holds only the pair it was opened
    /// for.
    /// </summary>
    public RenderFragment DeleteDialogPopupContent(string uri) => builder =>
    {
        builder.OpenComponent<global::PELDERIX.ClientServices.Web.Client.Components.ConfirmationDeleteDialog.ConfirmationDeleteDialog>(69);
        builder.AddComponentParameter(70, "Uri", uri);
        builder.AddComponentParameter(71, "EventCallback", EventCallback.Factory.Create(this, ReloadTable));
        builder.CloseComponent();
    };

    /// <summary>
    /// Sequence numbers are fixed per call site, so the diff still matches elements when the
    /// conditional blocks appear or disappear between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FACard>(0);
        builder.AddComponentParameter(1, "Title", "Employers");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<MudCardContent>(3);
            card.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudText>(5);
                content.AddComponentParameter(6, "Typo", Typo.body1);
                content.AddComponentParameter(7, "Class", "pb-6");
                content.AddAttribute(8, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddContent(9, "This scheme has the following Employers:");
                }));
                content.CloseComponent();
                content.AddMarkupContent(10, "\r\n\r\n        ");

                // The table gets the loading flag, the paging delegate and the header and row
                // templates, and it calls ServerReloadAsync itself when it needs data.
                content.OpenComponent<FAServerTable<ViewEmployerScheme.Response>>(11);
                content.AddComponentParameter(12, "Loading", _showTableLoading);
                content.AddComponentParameter(13, "Color", Color.Transparent);
                content.AddComponentParameter(14, "Class", "mb-4");
                content.AddComponentParameter(15, "ServerData", new Func<TableState, Task<TableData<ViewEmployerScheme.Response>>>(ServerReloadAsync));
                content.AddComponentParameter(16, "HeaderContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<MudTh>(17);
                    header.AddAttribute(18, "ChildContent", (RenderFragment)(cell =>
                    {
                        cell.AddContent(19, "Name");
                    }));
                    header.CloseComponent();
                    header.AddMarkupContent(20, "\r\n                ");
                    header.OpenComponent<MudTh>(21);
                    header.AddComponentParameter(22, "Class", "button-column");
                    header.CloseComponent();
                    // The extra header cell appears under the same condition as the Remove cell in
                    // each row, so the header and the rows keep the same number of columns.
                    if (!_isViewOwn)
                    {
                        header.OpenComponent<MudTh>(23);
                        header.AddComponentParameter(24, "Class", "button-column-collapse");
                        header.CloseComponent();
                    }
                }));
                // Invoked once per item; each button's closure captures its own row, so View and
                // Remove act on that row's EmployerId.
                content.AddComponentParameter(25, "RowTemplate", (RenderFragment<ViewEmployerScheme.Response>)(employerscheme => row =>
                {
                    row.OpenComponent<MudTd>(26);
                    row.AddComponentParameter(27, "DataLabel", "Name");
                    row.AddComponentParameter(28, "Class", "mobile-remove-before-tag justify-center");
                    row.AddAttribute(29, "ChildContent", (RenderFragment)(cell =>
                    {
                        cell.AddContent(30, employerscheme.Employer.Name);
                    }));
                    row.CloseComponent();
                    row.AddMarkupContent(31, "\r\n                ");
                    row.OpenComponent<MudTd>(32);
                    row.AddComponentParameter(33, "Class", "pa-1 mobile-remove-before-tag");
                    row.AddAttribute(34, "ChildContent", (RenderFragment)(cell =>
                    {
                        cell.OpenComponent<FAButton>(35);
                        cell.AddComponentParameter(36, "Color", Color.Default);
                        cell.AddComponentParameter(37, "StartIcon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><rect height=\"2\" width=\"9\" x=\"13\" y=\"7\"/><rect height=\"2\" width=\"9\" x=\"13\" y=\"15\"/><rect height=\"2\" width=\"6\" x=\"16\" y=\"11\"/><polygon points=\"13,12 8,7 8,11 2,11 2,13 8,13 8,17\"/></g></g>");
                        // The callback is created with this component as receiver, so Blazor
                        // re-renders this component after the click is handled.
                        cell.AddComponentParameter(38, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateTo(employerscheme.EmployerId)));
                        cell.AddAttribute(39, "ChildContent", (RenderFragment)(button =>
                        {
                            button.AddContent(40, "View");
                        }));
                        cell.CloseComponent();
                    }));
                    row.CloseComponent();
                    // The Remove cell is left out for users limited by IsViewOwn, along with its
                    // header cell above.
                    if (!_isViewOwn)
                    {
                        row.OpenComponent<MudTd>(41);
                        row.AddComponentParameter(42, "Class", "pa-1 mobile-remove-before-tag");
                        row.AddAttribute(43, "ChildContent", (RenderFragment)(cell =>
                        {
                            cell.OpenComponent<FAButton>(44);
                            cell.AddComponentParameter(45, "Class", "button-cell-icon-only");
                            cell.AddComponentParameter(46, "Color", Color.Error);
                            cell.AddComponentParameter(47, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13H5v-2h14v2z\"/>");
                            // Opening the dialog only asks for confirmation; the removal and the
                            // table reload happen inside the dialog's component.
                            cell.AddComponentParameter(48, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenAreYouSureFormDialog(employerscheme.EmployerId)));
                            cell.AddAttribute(49, "ChildContent", (RenderFragment)(button =>
                            {
                                button.AddMarkupContent(50, "<span class=\"button-text\">Remove</span>");
                            }));
                            cell.CloseComponent();
                        }));
                        row.CloseComponent();
                    }
                }));
                // Stores the rendered table instance so ReloadTable can call Reload on it later.
                content.AddComponentReferenceCapture(51, table => _table = (FAServerTable<ViewEmployerScheme.Response>)table);
                content.CloseComponent();

                // The Add button follows the same IsViewOwn rule as the Remove column, so limited
                // users see a read-only list.
                if (!_isViewOwn)
                {
                    content.OpenComponent<MudPaper>(52);
                    content.AddComponentParameter(53, "Class", "d-flex justify-end flex-grow-1 gap-4 mt-4");
                    content.AddComponentParameter(54, "Elevation", 0);
                    content.AddAttribute(55, "ChildContent", (RenderFragment)(paper =>
                    {
                        paper.OpenComponent<MudItem>(56);
                        paper.AddComponentParameter(57, "xs", 12);
                        paper.AddComponentParameter(58, "md", 3);
                        paper.AddAttribute(59, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<FAButton>(60);
                            item.AddComponentParameter(61, "Color", Color.Success);
                            item.AddComponentParameter(62, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
                            // Opens the create dialog, which receives SchemeId and ReloadTable so
                            // that a new link for this scheme can refresh the table.
                            item.AddComponentParameter(63, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenCreateEmployerSchemeDialog));
                            item.AddAttribute(64, "ChildContent", (RenderFragment)(button =>
                            {
                                button.AddContent(65, "Add");
                            }));
                            item.CloseComponent();
                        }));
                        paper.CloseComponent();
                    }));
                    content.CloseComponent();
                }
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
