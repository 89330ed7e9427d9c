/*
 * Renders the employers list page by building its render tree in code: a header with a title and,
 * unless the user is limited to their own records, a create button, then a card holding three
 * filters and a server-paged table. The table fetches each page through ServerReloadAsync, which
 * builds a query string from the paging state plus the search, employer type and sector fields.
 * The filter callbacks set those fields and then call ReloadTable. Each loaded page also feeds
 * SetAvailableSectors, which decides the options in the sector dropdown. ReloadTable relies on the
 * table reference captured during rendering, and the create dialog gets it as a callback.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.Create;
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Abstracts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Pages;

/// <summary>
/// Access requires the named authorization policy; the route is the same URL handed to the
/// back-button manager in OnInitialized.
/// </summary>
[Authorize(Policy = "IsEnabled")]
[Route("/Employers")]
public class Employers : ComponentBase
{
    /// <summary>
    /// SVG markup passed as raw icon content to the page title; AddIcon and ViewIcon below are used
    /// the same way as button start icons.
    /// </summary>
    private const string WorkIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 6h-4V4c0-1.11-.89-2-2-2h-4c-1.11 0-2 .89-2 2v2H4c-1.11 0-1.99.89-1.99 2L2 19c0 1.11.89 2 2 2h16c1.11 0 2-.89 2-2V8c0-1.11-.89-2-2-2zm-6 0h-4V4h4v2z\"/>";
    private const string AddIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>";
    private const string ViewIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><rect height=\"2\" width=\"9\" x=\"13\" y=\"7\"/><rect height=\"2\" width=\"9\" x=\"13\" y=\"15\"/><rect height=\"2\" width=\"6\" x=\"16\" y=\"11\"/><polygon points=\"13,12 8,7 8,11 2,11 2,13 8,13 8,17\"/></g></g>";

    /// <summary>
    /// Filled in by dependency injection before OnInitialized runs; the dialog service opens the
    /// create form and the auth client issues the list request.
    /// </summary>
    [Inject] private IDialogService _dialogService { get; set; }
    [Inject] private HttpClients.AuthClient _authClient { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private Components.Generic.BackButtonManager _backButtonManager { get; set; }
    
    [Inject] private ICurrentUserService _currentUser { get; set; }

    /// <summary>
    /// Current name filter; while empty, no name parameter is added to the request.
    /// </summary>
    private string _employerNameSearch = "";

    /// <summary>
    /// Set by the reference capture in BuildCardContent once the table has rendered, so ReloadTable
    /// can only work after that first render.
    /// </summary>
    private FAServerTable<ViewEmployer.Response> _table;
    /// <summary>
    /// Sectors offered in the sector dropdown. It starts empty, so only "All" shows until the first
    /// page arrives, and SetAvailableSectors only ever adds to it.
    /// </summary>
    private List<Sector> _availableSectors = new();
    /// <summary>
    /// Passed to the table's Loading parameter; true before the first load and while a request is
    /// running.
    /// </summary>
    private bool _showTableLoading = true;
    /// <summary>
    /// Zero means "All" in both dropdowns and leaves the matching query parameter out of the URL.
    /// </summary>
    private int _sectorId = 0;
    private int _employerTypeId = 0;
    /// <summary>
    /// True when the current user may only view their own records; hides the Create Employer
    /// button.
    /// </summary>
    private bool _isViewOwn = false;

    protected override void OnInitialized()
    {
        // Read once at initialisation; nothing else in the component updates it afterwards.
        _isViewOwn = _currentUser.IsViewOwn();
        // Hands the back-button manager an item pointing at this page's own route.
        _backButtonManager.UpdateBackButtonUrls(
            new Components.Generic.FABackButtonItem("Employers", "/Employers")
        );
    }

    /// <summary>
    /// Sequence numbers are fixed literals so Blazor's diff can match the same frames between
    /// renders; each child fragment starts its own numbering at zero.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)BuildHeader);
        builder.CloseComponent();

        builder.OpenComponent<FACard>(2);
        builder.AddComponentParameter(3, "Title", "Employers");
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)BuildCardContent);
        builder.CloseComponent();
    }

    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "md", 9);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.OpenComponent<FATitleWithIcon>(0);
            titleBuilder.AddComponentParameter(1, "Icon", WorkIcon);
            titleBuilder.AddComponentParameter(2, "Colour", Color.Error);
            titleBuilder.AddComponentParameter(3, "Title", "Employers");
            titleBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // The create button is emitted only for users not restricted to their own records; the
        // sequence numbers stay the same whether or not this block renders.
        if (!_isViewOwn)
        {
            builder.OpenComponent<MudItem>(4);
            builder.AddComponentParameter(5, "xs", 12);
            builder.AddComponentParameter(6, "md", 3);
            builder.AddComponentParameter(7, "Class", "mb-4");
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.OpenComponent<FAButton>(0);
                buttonBuilder.AddComponentParameter(1, "Color", Color.Success);
                buttonBuilder.AddComponentParameter(2, "StartIcon", AddIcon);
                // EventCallback bound to this component, so it re-renders after the click has been
                // handled.
                buttonBuilder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenCreateEmployerDialog));
                buttonBuilder.AddComponentParameter(4, "ChildContent", Text("Create Employer"));
                buttonBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    private void BuildCardContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddComponentParameter(1, "Class", "mb-4");
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)BuildFilters);
        builder.CloseComponent();

        // The table calls ServerData itself for each page, sort or reload, so all filtering is
        // done by the server through the URL built in ServerReloadAsync.
        builder.OpenComponent<FAServerTable<ViewEmployer.Response>>(3);
        builder.AddComponentParameter(4, "RowsPerPage", 25);
        builder.AddComponentParameter(5, "Loading", _showTableLoading);
        builder.AddComponentParameter(6, "LoadingProgressColor", Color.Transparent);
        builder.AddComponentParameter(7, "ServerData", new Func<TableState, Task<TableData<ViewEmployer.Response>>>(ServerReloadAsync));
        builder.AddComponentParameter(8, "HeaderContent", (RenderFragment)BuildTableHeader);
        // Each row is built by BuildEmployerRow for the employer the table passes in.
        builder.AddComponentParameter(9, "RowTemplate", (RenderFragment<ViewEmployer.Response>)(employer => rowBuilder => BuildEmployerRow(rowBuilder, employer)));
        // Keeps the live table instance so filter changes and the create dialog can trigger a
        // reload.
        builder.AddComponentReferenceCapture(10, table => _table = (FAServerTable<ViewEmployer.Response>)table);
        builder.CloseComponent();
    }

    private void BuildFilters(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "md", 4);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(searchBuilder =>
        {
            // Binding done by hand: the current search text goes in, and SearchChanged stores the
            // new text and then reloads.
            searchBuilder.OpenComponent<FASearch<string>>(0);
            searchBuilder.AddComponentParameter(1, "StyleVariant", FAVariant.Primary);
            searchBuilder.AddComponentParameter(2, "Search", _employerNameSearch);
            searchBuilder.AddComponentParameter(3, "SearchChanged", EventCallback.Factory.Create<string>(this, OnSearchAsync));
            searchBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(4);
        builder.AddComponentParameter(5, "xs", 12);
        builder.AddComponentParameter(6, "md", 4);
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(selectBuilder =>
        {
            selectBuilder.OpenComponent<FASelect<int>>(0);
            selectBuilder.AddComponentParameter(1, "StyleVariant", FAVariant.Primary);
            selectBuilder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<int>(this, OnEmployerTypeIdDropdownChangedAsync));
            selectBuilder.AddComponentParameter(3, "Label", "Employer type");
            selectBuilder.AddComponentParameter(4, "ChildContent", (RenderFragment)(itemsBuilder =>
            {
                itemsBuilder.OpenComponent<MudSelectItem<int>>(0);
                // The "All" entry; ServerReloadAsync sends an employer type only when the selected
                // value is above zero.
                itemsBuilder.AddComponentParameter(1, "Value", 0);
                itemsBuilder.AddComponentParameter(2, "ChildContent", Text("All"));
                itemsBuilder.CloseComponent();

                // Loop items reuse the same sequence numbers on each pass, the usual pattern for
                // repeated frames; the option text is the item's string form written by
                // AddContent.
                foreach (var item in Enumeration.GetAll<EmployerType>())
                {
                    itemsBuilder.OpenComponent<MudSelectItem<int>>(3);
                    itemsBuilder.AddComponentParameter(4, "Value", item.Value);
                    itemsBuilder.AddComponentParameter(5, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, item)));
                    itemsBuilder.CloseComponent();
                }
            }));
            selectBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(8);
        builder.AddComponentParameter(9, "xs", 12);
        builder.AddComponentParameter(10, "md", 4);
        builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(selectBuilder =>
        {
            selectBuilder.OpenComponent<FASelect<int>>(0);
            selectBuilder.AddComponentParameter(1, "StyleVariant", FAVariant.Primary);
            selectBuilder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<int>(this, OnSectorIdDropdownChangedAsync));
            selectBuilder.AddComponentParameter(3, "Label", "Sector");
            selectBuilder.AddComponentParameter(4, "ChildContent", (RenderFragment)(itemsBuilder =>
            {
                itemsBuilder.OpenComponent<MudSelectItem<int>>(0);
                itemsBuilder.AddComponentParameter(1, "Value", 0);
                itemsBuilder.AddComponentParameter(2, "ChildContent", Text("All"));
                itemsBuilder.CloseComponent();

                // Only sectors collected by SetAvailableSectors are offered, sorted by name.
                foreach (var item in _availableSectors.OrderBy(x => x.Name))
                {
                    itemsBuilder.OpenComponent<MudSelectItem<int>>(3);
                    itemsBuilder.AddComponentParameter(4, "Value", item.Value);
                    itemsBuilder.AddComponentParameter(5, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, item)));
                    itemsBuilder.CloseComponent();
                }
            }));
            selectBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildTableHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTh>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(sortBuilder =>
        {
            sortBuilder.OpenComponent<MudTableSortLabel<ViewEmployer.Response>>(0);
            // The only sortable column; this label reaches the server as sortLabel in the request
            // URL.
            sortBuilder.AddComponentParameter(1, "SortLabel", "name_field");
            sortBuilder.AddComponentParameter(2, "ChildContent", Text("Name"));
            sortBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudTh>(2);
        builder.AddComponentParameter(3, "ChildContent", Text("Employer type"));
        builder.CloseComponent();

        builder.OpenComponent<MudTh>(4);
        builder.AddComponentParameter(5, "ChildContent", Text("Sub-sector"));
        builder.CloseComponent();

        // Header cell with no text for the View button column.
        builder.OpenComponent<MudTh>(6);
        builder.AddComponentParameter(7, "Class", "button-column");
        builder.CloseComponent();
    }

    private void BuildEmployerRow(RenderTreeBuilder builder, ViewEmployer.Response employer)
    {
        builder.OpenComponent<MudTd>(0);
        builder.AddComponentParameter(1, "DataLabel", "Name");
        builder.AddComponentParameter(2, "ChildContent", Text(employer.Name));
        builder.CloseComponent();

        builder.OpenComponent<MudTd>(3);
        builder.AddComponentParameter(4, "DataLabel", "Employer type");
        // Reads EmployerType.Name directly, so each employer in the response is expected to carry
        // an employer type.
        builder.AddComponentParameter(5, "ChildContent", Text(employer.EmployerType.Name));
        builder.CloseComponent();

        builder.OpenComponent<MudTd>(6);
        builder.AddComponentParameter(7, "DataLabel", "Sub-sector");
        builder.AddComponentParameter(8, "ChildContent", Text(employer.SubSectorDisplayName));
        builder.CloseComponent();

        builder.OpenComponent<MudTd>(9);
        builder.AddComponentParameter(10, "Class", "pa-1 mobile-remove-before-tag");
        builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(buttonBuilder =>
        {
            buttonBuilder.OpenComponent<FAButton>(0);
            buttonBuilder.AddComponentParameter(1, "Color", Color.Default);
            buttonBuilder.AddComponentParameter(2, "StartIcon", ViewIcon);
            // The lambda captures this row's employer, so each View button opens its own detail
            // page; id 42 goes to /Employers/42.
            buttonBuilder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateTo(employer.Id)));
            buttonBuilder.AddComponentParameter(4, "ChildContent", Text("View"));
            buttonBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps plain text as a fragment for ChildContent parameters; the string is captured and
    /// written out at render time.
    /// </summary>
    private static RenderFragment Text(string text)
    {
        return textBuilder => textBuilder.AddContent(0, text);
    }

    /// <summary>
    /// Called by the table with its paging and sort state; TotalItems in the result drives the
    /// pager.
    /// </summary>
    private async Task<TableData<ViewEmployer.Response>> ServerReloadAsync(TableState state)
    {
        _showTableLoading = true;

        // Paging and sort values come from the table, and filters are added only when set. For
        // example, page 2, size 25, name ascending, sector 3 and search "A&B" gives
        // ...page=2&pageSize=25&sortLabel=name_field&sortDirection=Ascending&sectorId=3&name=A%26B.
        var url = $"api/Employer/ViewAll/V1/?page={state.Page}&pageSize={state.PageSize}&sortLabel={state.SortLabel}&sortDirection={state.SortDirection}";

        if (_sectorId > 0)
        {
            url += $"&sectorId={_sectorId}";
        }

        if (_employerTypeId > 0)
        {
            url += $"&employerTypeId={_employerTypeId}";
        }

        if (!string.IsNullOrEmpty(_employerNameSearch))
        {
            // Escaped so that characters such as & or spaces in the search text cannot split or
            // change the query.
            url += $"&name={Uri.EscapeDataString(_employerNameSearch)}";
        }

        // A null body gives an empty page with a total of zero; exceptions from the request are
        // not caught here and pass up to the table.
        var response = await _authClient.GetFromJsonAsync<ViewAllEmployers.Response>(url);
        if (response != null)
        {
            // Sectors are updated before returning, so the sector dropdown includes this page's
            // sectors the next time it renders.
            SetAvailableSectors(response);
            _showTableLoading = false;
            return new TableData<ViewEmployer.Response>() { TotalItems = response.TotalCount, Items = response.Employers };
        }

        _showTableLoading = false;
        return new TableData<ViewEmployer.Response>() { TotalItems = 0, Items = Enumerable.Empty<ViewEmployer.Response>() };
    }

    private void SetAvailableSectors(ViewAllEmployers.Response response)
    {
        // An empty page leaves the current sector list unchanged.
        if (response.Employers.Any())
        {
            // Employers without a sub-sector add no sector.
            var availableSectorIdsFromListOfEmployers = response.Employers
                .Where(x => x.SubSector != null)
                .Select(x => x.SubSector.SectorId)
                .Distinct()
                .ToList();

            // Keeps each defined sector that either appears in this page's sub-sectors or was
            // already listed, so sectors build up across pages and filter changes and are never
            // dropped. For example, a list of {1} and page sectors {2,3} give {1,2,3}.
            _availableSectors = Enumeration.GetAll<Sector>()
                .Where(x => availableSectorIdsFromListOfEmployers.Contains(x.Value) || _availableSectors.Any(s => s.Value == x.Value))
                .ToList();
        }
    }

    private Task OpenCreateEmployerDialog()
    {
        var parameters = new DialogParameters
        {
            { "DialogContent", CreateEmployerDialogContent() }
        };

        // The dialog result is not awaited; the dialog is given ReloadTable as a callback instead.
        _dialogService.Show<FADialog>("Create Employer", parameters);
        return Task.CompletedTask;
    }

    private async Task OnSearchAsync(string value)
    {
        // Stored before reloading, because ServerReloadAsync reads this field when it builds the
        // URL; the two dropdown handlers below follow the same order.
        _employerNameSearch = value;
        await ReloadTable();
    }

    private async Task OnSectorIdDropdownChangedAsync(int value)
    {
        _sectorId = value;
        await ReloadTable();
    }

    private async Task OnEmployerTypeIdDropdownChangedAsync(int value)
    {
        _employerTypeId = value;
        await ReloadTable();
    }

    /// <summary>
    /// Asks the table to fetch again, which runs ServerReloadAsync with the current filter fields.
    /// Reload is not awaited, so the returned task is already complete.
    /// </summary>
    public Task ReloadTable()
    {
        _table.Reload();
        return Task.CompletedTask;
    }

    private void NavigateTo(int employerId)
    {
        _navigationManager.NavigateTo($"/Employers/{employerId}");
    }

    /// <summary>
    /// Builds the dialog body as a fragment so it can travel in DialogParameters;
    /// CreateEmployerDialog gets this page's ReloadTable as an EventCallback bound to this
    /// component.
    /// </summary>
    public RenderFragment CreateEmployerDialogContent()
    {
        return dialogBuilder =>
        {
            dialogBuilder.OpenComponent<CreateEmployerDialog>(0);
            dialogBuilder.AddComponentParameter(1, "ReloadTable", EventCallback.Factory.Create(this, ReloadTable));
            dialogBuilder.CloseComponent();
        };
    }
}
