/*
 * A dialog component with two tabs for linking a related employer to the employer given by
 * EmployerId. One tab lists candidate employers in a server-paged, searchable table with an Add
 * button on each row; the other hosts the employer creation dialog. The tab fragments are built
 * once in OnInitializedAsync and read the component's fields each time they render. The table
 * fetches pages through ServerReloadAsync, which records the page for later submissions, and both
 * searching and submitting reload it through the captured table reference. Adding runs client-side
 * validation through the EditContext first, then posts to the API and maps a 400 response back
 * into field errors.
 */
using System.Net;
using PELDERIX.ClientServices.Web.Client.Components.Employers.Create;
using PELDERIX.ClientServices.Web.Client.Components.Employers.RelatedEmployers.Create;
using PELDERIX.ClientServices.Web.Client.Components.Employers.RelatedEmployers.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Employers.RelatedEmployers.View.Model.View;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Validation;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientEmployers;

[Authorize(Policy = "IsEnabled")]
public class CreateClientRelatedEmployerDialog : ComponentBase
{
    /// <summary>
    /// SVG path markup passed as the StartIcon of each row's Add button.
    /// </summary>
    private const string AddIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>";

    [Inject] private ICurrentUserService _currentUser { get; set; } = null!;

    [Inject] private AuthClient _authClient { get; set; } = null!;

    [Inject] private ISnackbar _snackbar { get; set; } = null!;
    
    /// <summary>
    /// Invoked after a successful add, and passed on to the new-employer tab, so the parent can
    /// refresh its own list.
    /// </summary>
    [Parameter] public EventCallback ReloadTable { get; set; }

    [Parameter] public int ClientId { get; set; }

    /// <summary>
    /// The employer the links are created for; it is sent in the filter query and stamped on the
    /// model before posting.
    /// </summary>
    [Parameter] public int EmployerId { get; set; }

    /// <summary>
    /// Filled in OnInitializedAsync in display order; it is cleared first so that initializing
    /// again does not duplicate the tabs.
    /// </summary>
    private readonly List<FATabView> _tabs = new();

    private readonly CreateRelatedEmployerValidator _validator = new();

    /// <summary>
    /// A single model shared by the EditContext, the validator and the server error mapping; its
    /// ids and page are overwritten on each Add click.
    /// </summary>
    private readonly CreateRelatedEmployer.Request _model = new();

    /// <summary>
    /// When empty, no searchTerm parameter is appended to the filter query.
    /// </summary>
    private string _searchTerm = "";

    private ValidationMessageStore _validationErrors = null!;

    private EditContext _editContext = null!;

    /// <summary>
    /// Set by the reference capture when the existing-employer table renders, so ReloadCreateTable
    /// is only usable after that render.
    /// </summary>
    private FAServerTable<ViewRelatedEmployer.Response> _table = null!;

    /// <summary>
    /// Starts true so the table shows its loading state until the first page arrives.
    /// </summary>
    private bool _showTableLoading = true;

    /// <summary>
    /// The last page index reported by the table; it stays null until the first fetch and is copied
    /// into the model on submit.
    /// </summary>
    private int? _page;

    /// <summary>
    /// When true, the Add column header and the per-row Add buttons are left out, so the table only
    /// displays employers.
    /// </summary>
    private bool _isViewOwn;

    protected override Task OnInitializedAsync()
    {
        _isViewOwn = _currentUser.IsViewOwn();
        // The validation handler and the message store are attached to this context, so
        // _editContext.Validate() in SubmitAsync runs the front-end validator and shows its
        // messages in the form.
        _editContext = new EditContext(_model);
        _editContext.OnValidationRequested += ValidateAllAsync;
        _validationErrors = new ValidationMessageStore(_editContext);
        _tabs.Clear();
        _tabs.Add(new FATabView
        {
            Content = ExistingEmployerTab(),
            Name = "Existing employer",
            Id = Guid.NewGuid()
        });
        _tabs.Add(new FATabView
        {
            Content = NewEmployerTab(),
            Name = "New employer",
            Id = Guid.NewGuid()
        });
        return Task.CompletedTask;
    }

    /// <summary>
    /// Called by the table with its state. For example, page 2 with size 10 and search "acme"
    /// builds ...&amp;page=2&amp;pageSize=10&amp;sortDirection=...&amp;searchTerm=acme.
    /// </summary>
    private async Task<TableData<ViewRelatedEmployer.Response>> ServerReloadAsync(TableState state)
    {
        _showTableLoading = true;
        var url = $"api/RelatedEmployer/FilterCreate/V1?employerId={EmployerId}&page={state.Page}&pageSize={state.PageSize}&sortDirection={state.SortDirection}";

        if (!string.IsNullOrEmpty(_searchTerm))
        {
            // Escaped so that reserved characters in the search text cannot break the query
            // string; for example, "a&b" is sent as a%26b.
            url += $"&searchTerm={Uri.EscapeDataString(_searchTerm)}";
        }
        var response = await _authClient.GetFromJsonAsync<CreateRelatedEmployer.Request>(url);

        // Recorded before the null check, so a later submit sends the page the user was last
        // shown.
        _page = state.Page;
        _showTableLoading = false;

        // A null body yields an empty table with zero total items.
        if (response is null)
        {
            return new TableData<ViewRelatedEmployer.Response>
            {
                TotalItems = 0,
                Items = Enumerable.Empty<ViewRelatedEmployer.Response>()
            };
        }

        return new TableData<ViewRelatedEmployer.Response>
        {
            TotalItems = response.TotalCount,
            Items = response.RelatedEmployers
        };
    }
    
    /// <summary>
    /// Subscribed to OnValidationRequested, whose handlers return void; FrontEndValidation fills
    /// the message store from the validator's result for the model.
    /// </summary>
    private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);
    }

    private async Task OnSearchAsync(string value)
    {
        // The term is stored before reloading so that ServerReloadAsync includes it when it builds
        // the URL.
        _searchTerm = value;
        await ReloadCreateTable();
    }

    /// <summary>
    /// Returns false only for a 400 response, after mapping its validation errors onto the form
    /// fields; any other status is treated as success.
    /// </summary>
    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        // Posts a regenerated request rather than the bound model, so EmployerId is set again on
        // that new object.
        var relatedEmployer = _model.Regenerate();
        relatedEmployer.EmployerId = EmployerId;

        var response = await _authClient.PostAsJsonAsync("api/RelatedEmployer/Create/V1", relatedEmployer);

        if (response.StatusCode == HttpStatusCode.BadRequest)
        {
            // Swaps in a message store holding the server's errors for this EditContext;
            // NotifyValidationStateChanged makes the form render them.
            _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();
            return false;
        }

        return true;
    }

    /// <summary>
    /// Runs when a row's Add button is clicked, with that row's RelatedEmployerId. Nothing is
    /// posted unless client validation passes. The snackbar and parent reload follow only when both
    /// checks pass, while this table reloads in every case.
    /// </summary>
    private async Task SubmitAsync(int employerId)
    {
        _model.EmployerId = EmployerId;
        _model.RelatedEmployerId = employerId;
        _model.Page = _page;
        
        var valid = _editContext.Validate();
        if (valid)
        {
            valid = await RunValidationAndCreateItemAsync();
        }

        if (valid)
        {
            _snackbar.Add("Related employer successfully added.", Severity.Success);
            await ReloadTable.InvokeAsync();
            StateHasChanged();
        }

        await ReloadCreateTable();
    }

    /// <summary>
    /// Asks the captured table to fetch again; the data request itself goes through
    /// ServerReloadAsync.
    /// </summary>
    public Task ReloadCreateTable()
    {
        _table.Reload();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Renders one full-width grid cell holding the tab control fed with _tabs; the fixed sequence
    /// numbers let Blazor match frames across renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(2);
            grid.AddComponentParameter(3, "xs", 12);
            grid.AddComponentParameter(4, "sm", 12);
            grid.AddAttribute(5, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<FATabs>(6);
                item.AddComponentParameter(7, "_tabs", _tabs);
                item.AddComponentParameter(8, "WithinDialog", true);
                item.AddComponentParameter(9, "Elevation", 0);
                item.AddComponentParameter(10, "Rounded", true);
                item.AddComponentParameter(11, "PanelClass", "pt-2 pb-2");
                item.AddComponentParameter(12, "HideSlider", true);
                item.AddComponentParameter(13, "Colour", Color.Transparent);
                item.AddComponentParameter(14, "MinimumTabWidth", "20px");
                item.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps the search box and the table in an EditForm bound to the shared EditContext, so
    /// validation messages for the model appear in this tab.
    /// </summary>
    public RenderFragment ExistingEmployerTab() => builder =>
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "EditContext", _editContext);
        builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => form =>
        {
            form.OpenComponent<MudGrid>(3);
            form.AddComponentParameter(4, "Class", "mb-4");
            form.AddAttribute(5, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(6);
                grid.AddComponentParameter(7, "xs", 12);
                grid.AddComponentParameter(8, "md", 12);
                grid.AddAttribute(9, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<FASearch<string>>(10);
                    item.AddComponentParameter(11, "StyleVariant", FAVariant.Primary);
                    item.AddComponentParameter(12, "Search", _searchTerm);
                    // Search changes go through OnSearchAsync, which stores the term and reloads
                    // the table.
                    item.AddComponentParameter(13, "SearchChanged", EventCallback.Factory.Create<string>(this, OnSearchAsync));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            form.CloseComponent();

            form.OpenComponent<FAServerTable<ViewRelatedEmployer.Response>>(14);
            form.AddComponentParameter(15, "Loading", _showTableLoading);
            form.AddComponentParameter(16, "LoadingProgressColor", Color.Transparent);
            form.AddComponentParameter(17, "Class", "mb-4");
            // Rows come from ServerReloadAsync on demand rather than from an in-memory list.
            form.AddComponentParameter(18, "ServerData", new Func<TableState, Task<TableData<ViewRelatedEmployer.Response>>>(ServerReloadAsync));
            form.AddComponentParameter(19, "HeaderContent", (RenderFragment)(header =>
            {
                header.OpenComponent<MudTh>(20);
                header.AddAttribute(21, "ChildContent", (RenderFragment)(th =>
                {
                    th.OpenComponent<MudTableSortLabel<ViewRelatedEmployer.Response>>(22);
                    th.AddAttribute(23, "ChildContent", (RenderFragment)(label => label.AddContent(24, "Name")));
                    th.CloseComponent();
                }));
                header.CloseComponent();

                header.OpenComponent<MudTh>(25);
                header.AddAttribute(26, "ChildContent", (RenderFragment)(th =>
                {
                    th.OpenComponent<MudTableSortLabel<ViewRelatedEmployer.Response>>(27);
                    th.AddAttribute(28, "ChildContent", (RenderFragment)(label => label.AddContent(29, "Company number")));
                    th.CloseComponent();
                }));
                header.CloseComponent();

                // The header here and the row template below use the same _isViewOwn test, so
                // their column counts stay equal.
                if (!_isViewOwn)
                {
                    header.OpenComponent<MudTh>(30);
                    header.AddComponentParameter(31, "Class", "button-column");
                    header.CloseComponent();
                }
            }));
            form.AddComponentParameter(32, "RowTemplate", (RenderFragment<ViewRelatedEmployer.Response>)(relatedEmployer => row =>
            {
                row.OpenComponent<MudTd>(33);
                row.AddComponentParameter(34, "DataLabel", "Name");
                row.AddAttribute(35, "ChildContent", (RenderFragment)(td => td.AddContent(36, relatedEmployer.RelatedEmployerName)));
                row.CloseComponent();

                row.OpenComponent<MudTd>(37);
                row.AddComponentParameter(38, "DataLabel", "Company number");
                row.AddAttribute(39, "ChildContent", (RenderFragment)(td => td.AddContent(40, relatedEmployer.RelatedEmployerCompanyNumber)));
                row.CloseComponent();

                if (!_isViewOwn)
                {
                    row.OpenComponent<MudTd>(41);
                    row.AddComponentParameter(42, "Style", "text-align: right; pa-1");
                    row.AddAttribute(43, "ChildContent", (RenderFragment)(td =>
                    {
                        td.OpenComponent<FAButton>(44);
                        td.AddComponentParameter(45, "Color", Color.Success);
                        td.AddComponentParameter(46, "StartIcon", AddIcon);
                        // Each row's lambda captures its own record, so a click submits that row's
                        // RelatedEmployerId.
                        td.AddComponentParameter(47, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SubmitAsync(relatedEmployer.RelatedEmployerId)));
                        td.AddAttribute(48, "ChildContent", (RenderFragment)(button => button.AddContent(49, "Add")));
                        td.CloseComponent();
                    }));
                    row.CloseComponent();
                }
            }));
            // Keeps the rendered table instance so ReloadCreateTable can call Reload on it.
            form.AddComponentReferenceCapture(50, value => _table = (FAServerTable<ViewRelatedEmployer.Response>)value);
            form.CloseComponent();
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// Hosts the employer creation dialog, passing this employer's id and forwarding the parent's
    /// ReloadTable callback so that creations there refresh the same parent list.
    /// </summary>
    public RenderFragment NewEmployerTab() => builder =>
    {
        builder.OpenComponent<CreateEmployerDialog>(0);
        builder.AddComponentParameter(1, "EmployerId", (int?)EmployerId);
        builder.AddComponentParameter(2, "ReloadTable", EventCallback.Factory.Create(this, ReloadTable));
        builder.CloseComponent();
    };
}
