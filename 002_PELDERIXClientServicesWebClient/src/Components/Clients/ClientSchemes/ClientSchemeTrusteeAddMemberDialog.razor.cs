/*
 * Razor dialog code-behind that lists a scheme's candidate trustee contacts in a server-paged
 * table and adds the chosen one. The table calls ServerReload, which builds a filter URL from the
 * table state and the current search term and records the page shown. Submit fills the shared
 * request model with scheme, contact and that page, runs client validation, then posts it, mapping
 * a 400 response back onto the edit context. After every submit attempt the table reloads; only on
 * success does the parent's ReloadTable callback fire.
 */
using PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.Trustees.Create.Model;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.ClientServices.Web.Client.Validation.Schemes.Trustee;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using System.Net;
using System.Net.Http.Json;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes;

[Authorize(Policy = "IsEnabled")]
public partial class ClientSchemeTrusteeAddMemberDialog : ComponentBase
{
    [Inject] private AuthClient authClient { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }

    private readonly CreateTrusteeValidator _validator = new();
    private ValidationMessageStore? _validationErrors;
    private EditContext? _editContext;
    /// <summary>
    /// One request model bound to the edit context and mutated by Submit; the paged filter response
    /// also deserializes into this type, using TotalCount and Contacts.
    /// </summary>
    private readonly CreateTrustee.Request _model = new();

    /// <summary>
    /// The method which will be called to reload the client table
    /// </summary>
    [Parameter]
    public EventCallback ReloadTable { get; set; }

    /// <summary>
    /// The id of the scheme.
    /// </summary>
    [Parameter]
    public int SchemeId { get; set; }

    /// <summary>
    /// The dialog itself.
    /// </summary>
    [Parameter]
    public IDialogReference DialogRef { get; set; }

    /// <summary>
    /// The search term for server side filtering.
    /// </summary>
    string searchTerm = "";

    FAServerTable<ViewContact.Response> table;

    protected override Task OnInitializedAsync()
    {
        // The edit context must exist before the message store, which is created against it.
        _editContext = new(_model);
        _editContext.OnValidationRequested += ValidateAll;
        _validationErrors = new(_editContext);

        return Task.CompletedTask;
    }

    private bool _showTableLoading = true;

    private async Task<TableData<ViewContact.Response>> ServerReload(TableState state)
    {
        _showTableLoading = true;

        // Example: SchemeId 5, page 2, page size 10 gives
        // "...schemeId=5&page=2&pageSize=10&sortDirection=..." followed by the direction value.
        string url =
            $"api/Trustee/FilterCreate/V1?schemeId={SchemeId}&page={state.Page}&pageSize={state.PageSize}&sortDirection={state.SortDirection}";

        // The search parameter is added only when a term has been entered.
        if (!string.IsNullOrEmpty(searchTerm))
        {
            url += $"&searchTerm={searchTerm}";
        }

        CreateTrustee.Request? response = await authClient.GetFromJsonAsync<CreateTrustee.Request>(url);
        // Kept so Submit can send the page currently displayed.
        _page = state.Page;
        _showTableLoading = false;

        // A null body yields an empty table with zero total rather than an error.
        return response is null
            ? new TableData<ViewContact.Response>() { TotalItems = 0, Items = new ViewContact.Response[] { } }
            : new TableData<ViewContact.Response>()
            {
                TotalItems = response.TotalCount,
                Items = response.Contacts
            };
    }

    /// <summary>
    /// Must be void to match the OnValidationRequested event signature.
    /// </summary>
    private async void ValidateAll(object? sender, ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);
    }


    private async Task OnSearch(string value)
    {
        searchTerm = value;
        await ReloadCreateTable();
    }

    async Task<bool> RunValidationAndCreateItem()
    {
        // Posts the result of Regenerate with SchemeId set, not _model directly.
        CreateTrustee.Request model = _model.Regenerate();
        model.SchemeId = SchemeId;
        HttpResponseMessage response = await authClient.PostAsJsonAsync("api/Trustee/Create/V1", model);

        // handle the request
        if (response.StatusCode == HttpStatusCode.BadRequest)
        {
            // The server's errors replace the message store and the form is notified to show them;
            // returning false suppresses the success message and parent reload.
            _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();
            return false;
        }

        return true;
    }

    int? _page;
    private async Task Submit(int contactId)
    {
        _model.SchemeId = SchemeId;
        _model.ContactId = contactId;
        _model.Page = _page;

        // Validate raises OnValidationRequested, running ValidateAll; the server call is made only
        // when this passes.
        bool success = _editContext.Validate();
        if (success)
        {
            success = await RunValidationAndCreateItem();
        }

        if (success)
        {
            Snackbar.Add("Trustee successfully added.", Severity.Success);
            await ReloadTable.InvokeAsync();
            StateHasChanged();
        }

        // Runs whether or not the add succeeded.
        await ReloadCreateTable();
    }

    public Task ReloadCreateTable()
    {
        table.Reload();
        return Task.CompletedTask;
    }
}
