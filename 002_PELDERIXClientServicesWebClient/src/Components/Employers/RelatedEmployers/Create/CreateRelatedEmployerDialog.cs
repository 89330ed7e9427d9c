/*
 * A dialog that lists employers which can be linked to the current employer and creates a link
 * when one is picked. The server-side table calls ServerReloadAsync for each page, and that method
 * builds a filter query from the table state and search term and records the page shown.
 * SubmitAsync fills the shared request model and runs front-end validation through the
 * EditContext, which raises ValidateAllAsync. It then posts the request, and a 400 response turns
 * server errors into field messages. On success the parent's ReloadTable callback runs, and the
 * create table reloads after every attempt.
 */
using System.Net;
using System.Net.Http.Json;
using PELDERIX.ClientServices.Web.Client.Components.Employers.RelatedEmployers.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Employers.RelatedEmployers.View.Model.View;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Components;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using ValidationMessageStore = Microsoft.AspNetCore.Components.Forms.ValidationMessageStore;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.RelatedEmployers.Create;

[Authorize(Policy = "IsEnabled")]
public partial class CreateRelatedEmployerDialog : ComponentBase
{
    private int? _page;

    private string _searchTerm = "";
    private ValidationMessageStore _validationErrors = null!;
    private EditContext _editContext = null!;

    private FAServerTable<ViewRelatedEmployer.Response> _table = null!;
    private readonly CreateRelatedEmployer.Request _model = new();
    private readonly CreateRelatedEmployerValidator _validator = new();

    [Inject] private ISnackbar _snackbar { get; set; }

    [Inject] private AuthClient authClient { get; set; } = null!;

    [Parameter] public EventCallback ReloadTable { get; set; }

    [Parameter] public int EmployerId { get; set; }

    private bool _showTableLoading = true;

    protected override Task OnInitializedAsync()
    {
        // The edit context wraps the same _model instance that SubmitAsync mutates, so validation
        // sees the ids and page set just before it.
        _editContext = new EditContext(_model);
        _editContext.OnValidationRequested += ValidateAllAsync!;
        _validationErrors = new ValidationMessageStore(_editContext);

        return Task.CompletedTask;
    }

    private async Task<TableData<ViewRelatedEmployer.Response>> ServerReloadAsync(TableState state)
    {
        _showTableLoading = true;

        var url =
            $"api/RelatedEmployer/FilterCreate/V1?employerId={EmployerId}&page={state.Page}&pageSize={state.PageSize}&sortDirection={state.SortDirection}";

        // The search term is added only when non-empty and is URL-escaped, so "A&B" is sent as
        // "A%26B" and can't split the query.
        if (!string.IsNullOrEmpty(_searchTerm)) url += $"&searchTerm={Uri.EscapeDataString(_searchTerm)}";

        var createItems = await authClient.GetFromJsonAsync<CreateRelatedEmployer.Request>(url);
        _page = state.Page;
        _showTableLoading = false;

        // A null body yields an empty page with zero total instead of a null dereference.
        return createItems == null
            ? new TableData<ViewRelatedEmployer.Response> { TotalItems = 0, Items = [] }
            : new TableData<ViewRelatedEmployer.Response>
            {
                TotalItems = createItems.TotalCount,
                Items = createItems.RelatedEmployers
            };
    }

    private async void ValidateAllAsync(object sender, ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);
    }

    private async Task OnSearchAsync(string value)
    {
        _searchTerm = value;
        await ReloadCreateTable();
    }

    private async Task SubmitAsync(int relatedEmployerId)
    {
        _model.EmployerId = EmployerId;
        _model.RelatedEmployerId = relatedEmployerId;
        // The page recorded by the last table load goes with the request; it stays null until the
        // table has loaded once.
        _model.Page = _page;

        /* Front End Validation Check */
        var result = _editContext.Validate();

        /* Back End Validation Check */
        if (result) result = await RunValidationAndCreateItemAsync();

        if (result)
        {
            _snackbar.Add("Related employer successfully added.", Severity.Success);
            await ReloadTable.InvokeAsync();
            StateHasChanged();
        }

        // This runs whether or not the create succeeded, so the candidate list refreshes after
        // each attempt.
        await ReloadCreateTable();
    }

    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        // The post sends a copy built by Regenerate, which carries ids, total and page but not the
        // RelatedEmployers list.
        var model = _model.Regenerate();
        model.EmployerId = EmployerId;

        var response = await authClient.PostAsJsonAsync("api/RelatedEmployer/Create/V1", model);

        // Only a 400 is treated as failure here; any other status code returns true.
        if (response.StatusCode == HttpStatusCode.BadRequest)
        {
            _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();
            return false;
        }

        return true;
    }

    public Task ReloadCreateTable()
    {
        _table.Reload();
        return Task.CompletedTask;
    }
}
