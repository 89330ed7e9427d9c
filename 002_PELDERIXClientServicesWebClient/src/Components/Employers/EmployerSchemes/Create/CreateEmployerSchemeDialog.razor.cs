/*
 * Lists the schemes that can still be added to one employer and adds one when its row's Add button
 * is clicked. The server table pulls each page through ServerReloadAsync, and a change in the
 * search box stores the term and reloads the table. A click fills the shared request model, runs
 * client validation through the EditContext, then posts a copy of the model. A 400 reply becomes
 * field messages on the form; any other reply shows a success snackbar and tells the parent to
 * reload. The pick list is reloaded in every case through the table reference captured during
 * rendering, so no reload can happen before the first render.
 */
using System.Net;
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.View.Model.View;
using PELDERIX.ClientServices.Web.Client.HttpClients;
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


namespace PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.Create;

[Authorize(Policy = "IsEnabled")]
public class CreateEmployerSchemeDialog : ComponentBase
{
    /// <summary>
    /// Sent as the searchTerm query parameter, which is left off entirely while this is empty.
    /// </summary>
    private              string                          _searchTerm = String.Empty;
    /// <summary>
    /// Page index of the latest table load; it stays null until the first load and is copied into
    /// the request on submit.
    /// </summary>
    private              int?                            _page       = null;
    /// <summary>
    /// One request instance bound to the EditContext for the component's lifetime; each Add click
    /// overwrites its ids.
    /// </summary>
    private readonly     CreateEmployerScheme.Request    _model      = new();
    private readonly     CreateEmployerSchemeValidator   _validator  = new();
    /// <summary>
    /// Starts true so the table shows its loading state until the first server reply arrives.
    /// </summary>
    private              bool                            _showTableLoading     = true;

	/// <summary>
	/// Both start as null! and are only usable after OnInitializedAsync has created them.
	/// </summary>
	private ValidationMessageStore           _validationErrors = null!;
	private EditContext                      _editContext      = null!;

    [Inject]          private ISnackbar              _snackbar   { get; set; } = null!;
    [Inject]          private AuthClient             authClient          { get; set; } = null!;
    [Parameter]       public  EventCallback          ReloadTable         { get; set; }
    [Parameter]       public  int                    EmployerId          { get; set; }
    
    /// <summary>
    /// Filled by the reference capture in BuildRenderTree; ReloadCreateTable depends on it.
    /// </summary>
    private FAServerTable<ViewEmployerScheme.Response> _table      = null!;

    /// <summary>
    /// The context is created first because the message store is bound to it. Subscribing here
    /// makes every _editContext.Validate() call run ValidateAllAsync against this same store.
    /// </summary>
    protected override Task OnInitializedAsync()
    {
        _editContext                     =  new(_model);
        _editContext.OnValidationRequested += ValidateAllAsync;
        _validationErrors                =  new(_editContext);
    
        return Task.CompletedTask;
    }

    private async Task<TableData<ViewEmployerScheme.Response>> ServerReloadAsync(TableState state)
    {
        _showTableLoading    = true;
        // Built from the table state; for example, page 2 with size 10 produces
        // "page=2&pageSize=10" alongside the sort direction and label.
        var url    = $"api/EmployerScheme/FilterEmployerCreate/V1?employerId={EmployerId}&page={state.Page}&pageSize={state.PageSize}&sortDirection={state.SortDirection}&sortLabel={state.SortLabel}";
        if (!string.IsNullOrEmpty(_searchTerm)) 
            url += $"&searchTerm={Uri.EscapeDataString(_searchTerm)}";
        // The reply is read into the Request shape, and its TotalCount and Schemes fill the table.
        var filterRes = await authClient.GetFromJsonAsync<CreateEmployerScheme.Request>(url);
    
        // Remembered so that SubmitAsync can send the page the user was looking at.
        _page = state.Page;
        _showTableLoading     = false;
        // A null body gives an empty table with zero total items instead of throwing.
        return filterRes is null 
            ? new() {TotalItems = 0, Items = Enumerable.Empty<ViewEmployerScheme.Response>()} 
            : new() {TotalItems = filterRes.TotalCount, Items = filterRes.Schemes};
    }
    
    /// <summary>
    /// Runs the shared front-end validation with this component's store, validator, model and
    /// context.
    /// </summary>
    private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args) => await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);
    
    private async Task OnSearchAsync(string value)
    {
        // Must be set before the reload, because ServerReloadAsync reads _searchTerm when it
        // builds the URL.
        _searchTerm = value;
        await ReloadCreateTable();
    }
    
    /// <summary>
    /// The ids are written before Validate so the validator sees them; a schemeId of 0, for
    /// example, fails with "Please select a scheme." and nothing is posted.
    /// </summary>
    private async Task SubmitAsync(int schemeId)
    {
        _model.EmployerId = EmployerId;
        _model.SchemeId = schemeId;
        _model.Page = _page;
        
        var isValid = _editContext.Validate();
        if (isValid)
            isValid = await RunValidationAndCreateItemAsync();
        
        if (isValid)
        {
            _snackbar.Add("Scheme successfully added.", Severity.Success);
            // Lets the parent refresh its own list of the employer's schemes.
            await ReloadTable.InvokeAsync();
            StateHasChanged();
        }
        // Runs on both success and failure so the pick list is refetched with the current search
        // and sort.
        await ReloadCreateTable();
    }
    
    /// <summary>
    /// Returns false only for a 400 reply. Every other status code, including server errors,
    /// returns true.
    /// </summary>
    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        var regenerated = _model.Regenerate();
        // EmployerId is set again from the parameter on the copy that is actually posted.
        regenerated.EmployerId = EmployerId;
        var httpResponse  = await authClient.PostAsJsonAsync("api/EmployerScheme/Create/V1", regenerated);
        if (httpResponse.StatusCode == HttpStatusCode.BadRequest)
        {
            // Maps the 400 body's messages onto model fields and replaces the store reference with
            // the returned one. The notify call then makes the form redraw the messages.
            _validationErrors = await httpResponse.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// Starts the table's reload without awaiting it and returns a completed task at once.
    /// </summary>
    public Task ReloadCreateTable()
    {
        _table.Reload();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Hand-built render tree: a grid holds an item, which holds an EditForm bound to _editContext.
    /// The form contains the search grid and the server table. Blazor's diffing matches frames
    /// between renders by the constant sequence numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(gridBuilder =>
        {
            gridBuilder.OpenComponent<MudItem>(2);
            gridBuilder.AddComponentParameter(3, "xs", 12);
            gridBuilder.AddComponentParameter(4, "sm", 12);
            gridBuilder.AddComponentParameter(5, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<EditForm>(6);
                itemBuilder.AddComponentParameter(7, "EditContext", _editContext);
                itemBuilder.AddComponentParameter(8, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
                {
                    formBuilder.OpenComponent<MudGrid>(9);
                    formBuilder.AddComponentParameter(10, "Class", "mb-4");
                    formBuilder.AddComponentParameter(11, "ChildContent", (RenderFragment)(searchGridBuilder =>
                    {
                        searchGridBuilder.OpenComponent<MudItem>(12);
                        searchGridBuilder.AddComponentParameter(13, "xs", 12);
                        searchGridBuilder.AddComponentParameter(14, "md", 12);
                        searchGridBuilder.AddComponentParameter(15, "ChildContent", (RenderFragment)(searchItemBuilder =>
                        {
                            searchItemBuilder.OpenComponent<FASearch<string>>(16);
                            searchItemBuilder.AddComponentParameter(17, "StyleVariant", FAVariant.Primary);
                            searchItemBuilder.AddComponentParameter(18, "Search", _searchTerm);
                            // Every search value change goes through OnSearchAsync, which triggers
                            // a table reload.
                            searchItemBuilder.AddComponentParameter(19, "SearchChanged", EventCallback.Factory.Create<string>(this, OnSearchAsync));
                            searchItemBuilder.CloseComponent();
                        }));
                        searchGridBuilder.CloseComponent();
                    }));
                    formBuilder.CloseComponent();

                    formBuilder.OpenComponent<FAServerTable<ViewEmployerScheme.Response>>(21);
                    formBuilder.AddComponentParameter(22, "Loading", _showTableLoading);
                    formBuilder.AddComponentParameter(23, "LoadingProgressColor", Color.Transparent);
                    formBuilder.AddComponentParameter(24, "Class", "mb-4");
                    // The table calls ServerReloadAsync on its first load, on sorting, on page
                    // changes and on Reload().
                    formBuilder.AddComponentParameter(25, "ServerData", new Func<TableState, Task<TableData<ViewEmployerScheme.Response>>>(ServerReloadAsync));
                    formBuilder.AddComponentParameter(26, "HeaderContent", (RenderFragment)(headerBuilder =>
                    {
                        headerBuilder.OpenComponent<MudTh>(27);
                        headerBuilder.AddComponentParameter(28, "ChildContent", (RenderFragment)(thBuilder =>
                        {
                            thBuilder.OpenComponent<MudTableSortLabel<ViewEmployerScheme.Response>>(29);
                            // This label is sent unchanged as sortLabel when the column is sorted.
                            thBuilder.AddComponentParameter(30, "SortLabel", "name_field");
                            thBuilder.AddComponentParameter(31, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(32, "Name")));
                            thBuilder.CloseComponent();
                        }));
                        headerBuilder.CloseComponent();

                        headerBuilder.OpenComponent<MudTh>(34);
                        headerBuilder.AddComponentParameter(35, "ChildContent", (RenderFragment)(thBuilder =>
                        {
                            thBuilder.OpenComponent<MudTableSortLabel<ViewEmployerScheme.Response>>(36);
                            thBuilder.AddComponentParameter(37, "SortLabel", "psr_field");
                            thBuilder.AddComponentParameter(38, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(39, "PSR number")));
                            thBuilder.CloseComponent();
                        }));
                        headerBuilder.CloseComponent();

                        // Header with no content, placed above the Add button column.
                        headerBuilder.OpenComponent<MudTh>(41);
                        headerBuilder.CloseComponent();
                    }));
                    formBuilder.AddComponentParameter(42, "RowTemplate", (RenderFragment<ViewEmployerScheme.Response>)(scheme => rowBuilder =>
                    {
                        rowBuilder.OpenComponent<MudTd>(43);
                        rowBuilder.AddComponentParameter(44, "DataLabel", "Name");
                        rowBuilder.AddComponentParameter(45, "Class", "mobile-remove-before-tag justify-center");
                        rowBuilder.AddComponentParameter(46, "ChildContent", (RenderFragment)(tdBuilder => tdBuilder.AddContent(47, scheme.Scheme.Name)));
                        rowBuilder.CloseComponent();

                        rowBuilder.OpenComponent<MudTd>(49);
                        rowBuilder.AddComponentParameter(50, "DataLabel", "PSR number");
                        rowBuilder.AddComponentParameter(51, "ChildContent", (RenderFragment)(tdBuilder => tdBuilder.AddContent(52, scheme.Scheme.PSRNumber)));
                        rowBuilder.CloseComponent();

                        rowBuilder.OpenComponent<MudTd>(54);
                        rowBuilder.AddComponentParameter(55, "Style", "text-align: right");
                        rowBuilder.AddComponentParameter(56, "Class", "pa-1 mobile-remove-before-tag");
                        rowBuilder.AddComponentParameter(57, "ChildContent", (RenderFragment)(tdBuilder =>
                        {
                            tdBuilder.OpenComponent<FAButton>(58);
                            tdBuilder.AddComponentParameter(59, "Color", Color.Success);
                            tdBuilder.AddComponentParameter(60, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
                            // The lambda captures this row's scheme, so the click submits that
                            // row's SchemeId.
                            tdBuilder.AddComponentParameter(61, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SubmitAsync(scheme.SchemeId)));
                            tdBuilder.AddComponentParameter(62, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(63, "Add")));
                            tdBuilder.CloseComponent();
                        }));
                        rowBuilder.CloseComponent();
                    }));
                    // Stores the rendered table instance so ReloadCreateTable can call Reload on
                    // it.
                    formBuilder.AddComponentReferenceCapture(64, value => _table = (FAServerTable<ViewEmployerScheme.Response>)value);
                    formBuilder.CloseComponent();
                }));
                itemBuilder.CloseComponent();
            }));
            gridBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
