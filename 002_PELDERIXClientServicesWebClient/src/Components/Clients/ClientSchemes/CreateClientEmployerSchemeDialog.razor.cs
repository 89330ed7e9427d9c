/*
 * Lets the user link an employer to a scheme, either by choosing an existing employer from a
 * searchable, server-paged table or through a nested create-employer component on a second tab.
 * The tabs are built once at initialization as render fragments around one shared request model
 * and edit context. The table pulls each page through ServerReload, and a search change or a
 * submit makes it fetch again. Clicking a row's Add button runs Submit, which fills the model,
 * validates it on the client, posts a copy to the server, shows server validation errors on a 400,
 * and otherwise reports success and asks the parent to reload.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.Create;
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.Create.Model;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Net;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Employers.Create;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes;

[Authorize(Policy = "IsEnabled")]
public class CreateClientEmployerSchemeDialog : ComponentBase
{
    #region Injected services

    /// <summary>
    /// Used for both the filter GET in ServerReload and the create POST in
    /// RunValidationAndCreateItem.
    /// </summary>
    [Inject] private HttpClients.AuthClient authClient { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private IDialogService DialogService { get; set; }

    #endregion

    #region Variables

    /// <summary>
    /// Filled in OnInitializedAsync and handed to FATabs; each entry holds a fragment built by
    /// ExistingEmployerTab or NewEmployerTab.
    /// </summary>
    private readonly List<FATabView> _tabs = new();
    /// <summary>
    /// Bound to _editContext at initialization, then replaced by the store built from server errors
    /// when a create returns 400.
    /// </summary>
    private ValidationMessageStore? _validationErrors;
    private readonly CreateEmployerSchemeValidator _validator = new();
    /// <summary>
    /// Created over _model in OnInitializedAsync. The EditForm and Submit both use it, so it has to
    /// exist before the first render.
    /// </summary>
    private EditContext? _editContext;
    /// <summary>
    /// One request object serves as the edit context's model, the validation target and the source
    /// of the posted copy; Submit overwrites SchemeId, EmployerId and Page before each attempt.
    /// </summary>
    private readonly CreateEmployerScheme.Request _model = new();
    /// <summary>
    /// Set by the reference capture when the table renders, and used by ReloadCreateTable to
    /// trigger a new fetch.
    /// </summary>
    private FAServerTable<ViewEmployerScheme.Response>? table = null;
    /// <summary>
    /// Current filter text. While it is empty, ServerReload adds no searchTerm parameter.
    /// </summary>
    private string searchTerm = "";
    private bool _showTableLoading = true;
    /// <summary>
    /// Page index from the most recent fetch, copied into _model.Page on submit. It stays null
    /// until the table has loaded once.
    /// </summary>
    private int? _page;

    #endregion

    #region Parameters

    /// <summary>
    /// Invoked after a successful add and also passed to the nested create-employer component.
    /// </summary>
    [Parameter] public EventCallback ReloadTable { get; set; }

    [Parameter] public int SchemeId { get; set; }
    [Parameter] public int ClientId { get; set; }

    [Parameter] public IDialogReference DialogRef { get; set; }

    #endregion

    #region Life cycle

    /// <summary>
    /// The order matters: the edit context is created first so that the validation handler and the
    /// message store can attach to it. The tab list is cleared before the two tabs are added, so it
    /// always ends with exactly two entries.
    /// </summary>
    protected override Task OnInitializedAsync()
    {
        _editContext = new EditContext(_model);

        // With this handler attached, the _editContext.Validate call in Submit runs
        // FrontEndValidation with _validator against _model.
        _editContext.OnValidationRequested += ValidateAll;

        _validationErrors = new ValidationMessageStore(_editContext);

        _tabs.Clear();
        _tabs.Add(new FATabView() { Content = ExistingEmployerTab(), Name = "Existing employer", Id = Guid.NewGuid() });
        _tabs.Add(new FATabView() { Content = NewEmployerTab(), Name = "New employer", Id = Guid.NewGuid() });

        return Task.CompletedTask;
    }

    /// <summary>
    /// The table calls this whenever it needs rows, including after table.Reload. For example,
    /// schemeId 5, page 2 and pageSize 10 give
    /// "...FilterSchemeCreate/V1?schemeId=5&amp;page=2&amp;pageSize=10&amp;sortDirection=..." plus
    /// the escaped search term when there is one.
    /// </summary>
    private async Task<TableData<ViewEmployerScheme.Response>> ServerReload(TableState state)
    {
        _showTableLoading = true;
        string endpointUrl = $"api/EmployerScheme/FilterSchemeCreate/V1?schemeId={SchemeId}&page={state.Page}&pageSize={state.PageSize}&sortDirection={state.SortDirection}";

        if (!string.IsNullOrEmpty(searchTerm))
        {
            // Escaping keeps reserved characters from splitting the query; "A&B" is sent as
            // "A%26B".
            endpointUrl += $"&searchTerm={Uri.EscapeDataString(searchTerm)}";
        }

        // The body is read as CreateEmployerScheme.Request, whose TotalCount and Employers supply
        // the table's total and rows.
        var response = await authClient.GetFromJsonAsync<CreateEmployerScheme.Request>(endpointUrl);
        _page = state.Page;

        _showTableLoading = false;

        // A null body becomes an empty page with a total of 0 instead of an error in the table.
        return response == null ? new TableData<ViewEmployerScheme.Response>() { TotalItems = 0, Items = Enumerable.Empty<ViewEmployerScheme.Response>() }
            : new TableData<ViewEmployerScheme.Response>() { TotalItems = response.TotalCount, Items = response.Employers };
    }
    #endregion

    #region Methods

    /// <summary>
    /// Matches the OnValidationRequested event signature, so it returns void and awaits the shared
    /// runner, which writes messages for _model into _validationErrors.
    /// </summary>
    private async void ValidateAll(object? sender, ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);
    }

    /// <summary>
    /// Stores the new term and reloads the table, so the next ServerReload call filters by it.
    /// </summary>
    private async Task OnSearch(string value)
    {
        searchTerm = value;
        await ReloadCreateTable();
    }

    /// <summary>
    /// Posts a regenerated copy of _model with SchemeId set. Only a 400 response returns false; any
    /// other status returns true.
    /// </summary>
    private async Task<bool> RunValidationAndCreateItem()
    {
        var model = _model.Regenerate();
        model.SchemeId = SchemeId;
        var createResponse = await authClient.PostAsJsonAsync("api/EmployerScheme/Create/V1", model);

        if (createResponse.StatusCode == HttpStatusCode.BadRequest)
        {
            // Maps the response's validation errors onto _model's fields in the edit context. The
            // notification that follows makes the form show them.
            _validationErrors = await createResponse.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();

            return false;
        }

        return true;
    }

    /// <summary>
    /// Fills the shared model for the clicked employer, checks it on the client and then on the
    /// server, and reports success only if both pass.
    /// </summary>
    private async Task Submit(int employerId)
    {
        _model.SchemeId = SchemeId;
        _model.EmployerId = employerId;
        _model.Page = _page;

        var clientId = ClientId;

        // The server post happens only when the client-side check passes.
        bool result = _editContext.Validate();

        if (result)
        {
            result = await RunValidationAndCreateItem();
        }

        if (result)
        {
            Snackbar.Add("Employer successfully added.", Severity.Success);
            // Lets the parent refresh its own list with the newly linked employer.
            await ReloadTable.InvokeAsync(null);
            StateHasChanged();
        }

        // Runs whether or not the add succeeded, so this table is fetched again in both cases.
        await ReloadCreateTable();
    }

    /// <summary>
    /// Goes through the captured table reference, so it relies on the existing-employer tab having
    /// rendered.
    /// </summary>
    public Task ReloadCreateTable()
    {
        table.Reload();

        return Task.CompletedTask;
    }
    #endregion

    #region Components

    /// <summary>
    /// A single full-width grid item hosts FATabs, styled for use inside a dialog, showing the two
    /// tabs from _tabs.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<MudGrid>(0);
        __builder.AddAttribute(1, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<MudItem>(2);
            __builder2.AddAttribute(3, "xs", 12);
            __builder2.AddAttribute(4, "sm", 12);
            __builder2.AddAttribute(5, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<FATabs>(6);
                __builder3.AddAttribute(7, "_tabs", _tabs);
                __builder3.AddAttribute(8, "WithinDialog", true);
                __builder3.AddAttribute(9, "Elevation", 0);
                __builder3.AddAttribute(10, "Rounded", true);
                __builder3.AddAttribute(11, "PanelClass", "pt-2 pb-2");
                __builder3.AddAttribute(12, "HideSlider", true);
                __builder3.AddAttribute(13, "Colour", Color.Transparent);
                __builder3.AddAttribute(14, "MinimumTabWidth", "20px");
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Wraps a search box and the server table in an EditForm over _editContext. SearchChanged
    /// routes to OnSearch and the table's ServerData to ServerReload.
    /// </summary>
    public RenderFragment ExistingEmployerTab()
    {
        return __builder2 =>
        {
            __builder2.OpenComponent<EditForm>(0);
            __builder2.AddAttribute(1, "EditContext", _editContext);
            __builder2.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => __builder3 =>
            {
                __builder3.OpenComponent<MudGrid>(3);
                __builder3.AddAttribute(4, "Class", "mb-4");
                __builder3.AddAttribute(5, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    __builder4.OpenComponent<MudItem>(6);
                    __builder4.AddAttribute(7, "xs", 12);
                    __builder4.AddAttribute(8, "md", 12);
                    __builder4.AddAttribute(9, "ChildContent", (RenderFragment)(__builder5 =>
                    {
                        __builder5.OpenComponent<FASearch<string>>(10);
                        __builder5.AddAttribute(11, "Search", searchTerm);
                        __builder5.AddAttribute(12, "SearchChanged", EventCallback.Factory.Create<string>(this, new Func<string, Task>(OnSearch)));
                        __builder5.AddAttribute(13, "StyleVariant", FAVariant.Primary);
                        __builder5.CloseComponent();
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();

                __builder3.OpenComponent<FAServerTable<ViewEmployerScheme.Response>>(14);
                __builder3.AddAttribute(15, "ServerData", new Func<TableState, Task<TableData<ViewEmployerScheme.Response>>>(ServerReload));
                __builder3.AddAttribute(16, "Loading", _showTableLoading);
                __builder3.AddAttribute(17, "Color", Color.Transparent);
                __builder3.AddAttribute(18, "GridClass", "mb-4");
                __builder3.AddAttribute(19, "HeaderContent", (RenderFragment)(__builder4 =>
                {
                    __builder4.OpenComponent<MudTh>(20);
                    __builder4.AddAttribute(21, "ChildContent", (RenderFragment)(__builder5 =>
                    {
                        __builder5.OpenComponent<MudTableSortLabel<ViewContact.Response>>(22);
                        __builder5.AddAttribute(23, "ChildContent", (RenderFragment)(__builder6 =>
                        {
                            __builder6.AddContent(24, "Name");
                        }));
                        __builder5.CloseComponent();
                    }));
                    __builder4.CloseComponent();

                    __builder4.OpenComponent<MudTh>(25);
                    __builder4.AddAttribute(26, "ChildContent", (RenderFragment)(__builder5 =>
                    {
                        __builder5.OpenComponent<MudTableSortLabel<ViewContact.Response>>(27);
                        __builder5.AddAttribute(28, "ChildContent", (RenderFragment)(__builder6 =>
                        {
                            __builder6.AddContent(29, "Company number");
                        }));
                        __builder5.CloseComponent();
                    }));
                    __builder4.CloseComponent();

                    __builder4.OpenComponent<MudTh>(30);
                    __builder4.AddAttribute(31, "Class", "button-column");
                    __builder4.CloseComponent();
                }));
                __builder3.AddAttribute(32, "RowTemplate", (RenderFragment<ViewEmployerScheme.Response>)(employerScheme => __builder4 =>
                {
                    __builder4.OpenComponent<MudTd>(33);
                    __builder4.AddAttribute(34, "DataLabel", "Name");
                    __builder4.AddAttribute(35, "ChildContent", (RenderFragment)(__builder5 =>
                    {
                        __builder5.AddContent(36, employerScheme.Employer.Name);
                    }));
                    __builder4.CloseComponent();

                    __builder4.OpenComponent<MudTd>(37);
                    __builder4.AddAttribute(38, "DataLabel", "Surname");
                    __builder4.AddAttribute(39, "ChildContent", (RenderFragment)(__builder5 =>
                    {
                        __builder5.AddContent(40, employerScheme.Employer.CompanyNumber);
                    }));
                    __builder4.CloseComponent();

                    __builder4.OpenComponent<MudTd>(41);
                    __builder4.AddAttribute(42, "Style", "text-align: right; pa-1");
                    __builder4.AddAttribute(43, "ChildContent", (RenderFragment)(__builder5 =>
                    {
                        __builder5.OpenComponent<FAButton>(44);
                        __builder5.AddAttribute(45, "Color", Color.Success);
                        __builder5.AddAttribute(46, "StartIcon", Icons.Material.Filled.Add);
                        // The lambda captures this row's item, so each Add button submits its own
                        // EmployerId.
                        __builder5.AddAttribute(47, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Submit(employerScheme.EmployerId)));
                        __builder5.AddAttribute(48, "ChildContent", (RenderFragment)(__builder6 =>
                        {
                            __builder6.AddContent(49, "Add");
                        }));
                        __builder5.CloseComponent();
                    }));
                    __builder4.CloseComponent();
                }));
                // Stores the rendered table instance in the table field, which ReloadCreateTable
                // depends on.
                __builder3.AddComponentReferenceCapture(50, value => table = (FAServerTable<ViewEmployerScheme.Response>)value);
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        };
    }

    /// <summary>
    /// Hands creation of a brand-new employer to CreateEmployerDialog, passing SchemeId as a
    /// nullable int and forwarding the parent's ReloadTable callback unchanged.
    /// </summary>
    public RenderFragment NewEmployerTab()
    {
        return __builder2 =>
        {
            __builder2.OpenComponent<CreateEmployerDialog>(0);
            __builder2.AddAttribute(1, "SchemeId", (int?)SchemeId);
            __builder2.AddAttribute(2, "ReloadTable", ReloadTable);
            __builder2.CloseComponent();
        };
    }
    #endregion

}
