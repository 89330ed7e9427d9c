/*
 * Shows a paged, searchable table of clients in a dialog and lets the user add one of them to the
 * scheme given by SchemeId. The table's reload callback fetches a page of clients and hides those
 * whose ids are already in SchemeClientIds. Submitting a row fills the request with the scheme and
 * client ids, runs validation through the edit context, then posts the request. A bad-request
 * reply becomes validation messages. On success the id is appended to SchemeClientIds, the
 * parent's ReloadTable callback runs, and the table reloads so the added client drops out.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes.Create;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Clients.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Validation;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.Clients;

[Authorize(Policy = "IsEnabled")]
public partial class AddSchemeToClientDialog : ComponentBase
{
    #region Validation
    private readonly CreateClientSchemeValidator _validator = new();
    private ValidationMessageStore _validationErrors = default!;
    private EditContext _editContext = default!;
    #endregion

    [CascadingParameter] private MudDialogInstance _mudDialog { get; set; } = default!;
    [Inject] private AuthClient _authClient { get; set; } = default!;
    [Inject] private ISnackbar _snackbar { get; set; } = default!;
    [Parameter] public EventCallback ReloadTable { get; set; } = default!;
    [Parameter] public int SchemeId { get; set; } = default!;
    [Parameter] public List<int> SchemeClientIds { get; set; } = default!;

    private readonly ViewAllClients.Response _model = new();
    private readonly CreateClientScheme.Request _modelToSend = new();
    private FAServerTable<ViewClient.Response>? _table;

    private string _searchTerm = "";
    private readonly int? _page;

    private bool _showTableLoading = true;

    protected override Task OnInitializedAsync()
    {
        // The edit context and message store must exist before SubmitAsync calls Validate, because
        // that call raises OnValidationRequested, which runs ValidateAllAsync.
        _editContext = new EditContext(_model);
        _editContext.OnValidationRequested += ValidateAllAsync;
        _validationErrors = new ValidationMessageStore(_editContext);

        return Task.CompletedTask;
    }

    private async Task<TableData<ViewClient.Response>> ServerReloadAsync(TableState state)
    {
        _showTableLoading = true;

        var url = $"api/Client/ViewAll/V1/?showMyClientsOnly=false&page={state.Page}&pageSize={state.PageSize}&sortDirection={state.SortDirection}&sortLabel={state.SortLabel}";

        // An empty term leaves the parameter out. Escaping keeps characters such as spaces or "&"
        // in the term from breaking the query string.
        if (!string.IsNullOrEmpty(_searchTerm))
            url += $"&searchTerm={Uri.EscapeDataString(_searchTerm)}";

        var response = await _authClient.GetFromJsonAsync<ViewAllClients.Response>(url);

        if (response != null)
        {
            // The filter runs on the page the server returned, while TotalItems keeps the server's
            // count. For example, a page of 10 containing 2 existing members shows 8 rows.
            if (SchemeClientIds.Any())
            {
                response.Clients = response.Clients
                    .Where(x => !SchemeClientIds.Any(y => y == x.Id));
            }

            _showTableLoading = false;
            return new TableData<ViewClient.Response>() { TotalItems = response.TotalCount, Items = response.Clients };
        }

        // A null response yields an empty table with zero items instead of throwing.
        _showTableLoading = false;
        return new TableData<ViewClient.Response>() { TotalItems = 0, Items = Enumerable.Empty<ViewClient.Response>() };
    }

    private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run(_validationErrors, _validator, _modelToSend, _editContext);
    }

    private async Task OnSearchAsync(string value)
    {
        _searchTerm = value;
        await ReloadCreateTable();
    }

    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        _modelToSend.Page = 0;

        var response = await _authClient.PostAsJsonAsync("api/ClientScheme/Create/V1", _modelToSend);

        // Only a 400 reply counts as failure here, and its errors are mapped onto the edit
        // context. Any other status returns true.
        if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
        {
            _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();
            return false;
        }

        return true;
    }

    private async Task SubmitAsync(int clientId)
    {
        _modelToSend.SchemeId = SchemeId;
        _modelToSend.ClientId = clientId;

        // Client-side validation runs first, so the POST is sent only when it passes.
        var isValid = _editContext.Validate();

        if (isValid)
            isValid = await RunValidationAndCreateItemAsync();

        if (isValid)
        {
            _snackbar.Add("Client successfully added.", Severity.Success);
            // Recording the new id makes the next reload filter this client out.
            SchemeClientIds.Add(clientId);
            await ReloadTable.InvokeAsync();
        }

        // The table reloads whether or not the add succeeded.
        await ReloadCreateTable();
    }

    public Task ReloadCreateTable()
    {
        // This relies on _table having been assigned before any search or submit happens.
        _table!.Reload();
        return Task.CompletedTask;
    }
}
