/*
 * Runs a dialog that lists contacts in a server-paged, searchable table and links the chosen
 * contact to the employer in EmployerId. The table calls ServerReloadAsync, which records the page
 * it loaded. SubmitAsync fills the shared _model and validates it on the client through
 * _editContext, then posts it; a 400 response's errors are mapped back onto the form. On success
 * it checks whether the employer has contact lists; if it does, it closes itself and opens a
 * dialog hosting EmployerContactLists. OnInitializedAsync must run first because it creates the
 * edit context and message store that submission uses.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerContacts.ContactLists;
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerContacts.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerContacts.Model.View;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerContacts.Create;

[Authorize(Policy = "IsEnabled")]
public partial class CreateEmployerContactDialog
{
    [Inject] private AuthClient authClient { get; set; } = default!;
    [Inject] private ISnackbar _snackbar { get; set; } = default!;
    [Inject] private IDialogService _dialogService { get; set; } = default!;

    [CascadingParameter]
    private MudDialogInstance _mudDialog { get; set; } = default!;

    [Parameter] public EventCallback ReloadTable { get; set; }
    [Parameter] public int EmployerId { get; set; }

    /// <summary>
    /// Set by each ServerReloadAsync call and copied into the request on submit; it stays null
    /// until the table has loaded once.
    /// </summary>
    private int? _page;
    /// <summary>
    /// A null or empty value leaves searchTerm out of the query string.
    /// </summary>
    private string? _searchTerm = "";

    /// <summary>
    /// One request object is reused for every submit, so ContactId, EmployerId and Page are
    /// overwritten each time.
    /// </summary>
    private readonly CreateEmployerContact.Request _model = new();

    private readonly CreateEmployerContactValidator _validator = new();

    private ValidationMessageStore _validationErrors = null!;
    private EditContext _editContext = null!;
    private FAServerTable<ViewEmployerContact.Response> _table = null!;

    private bool _showTableLoading = true;


    /// <summary>
    /// The message store is bound to the same context so that client and server errors show on one
    /// form.
    /// </summary>
    protected override Task OnInitializedAsync()
    {
        _editContext = new EditContext(_model);
        _editContext.OnValidationRequested += ValidateAllAsync;
        _validationErrors = new ValidationMessageStore(_editContext);
        return Task.CompletedTask;
    }

    private async Task<TableData<ViewEmployerContact.Response>> ServerReloadAsync(TableState state)
    {
        _showTableLoading = true;
        // For example, EmployerId 7 with page 0 and size 10 gives
        // "...employerId=7&page=0&pageSize=10&sortDirection=" followed by the enum name of the
        // sort direction.
        var url = $"api/EmployerContact/FilterCreate/V1?employerId={EmployerId}" +
                  $"&page={state.Page}" +
                  $"&pageSize={state.PageSize}" +
                  $"&sortDirection={state.SortDirection}";

        if (!string.IsNullOrEmpty(_searchTerm))
        {
            // Escaping keeps spaces or '&' in the term from splitting the query.
            url += $"&searchTerm={Uri.EscapeDataString(_searchTerm)}";
        }

        // The body is read as the Request type, whose Contacts and TotalCount fields carry the
        // page; a null body yields an empty table.
        var result = await authClient.GetFromJsonAsync<CreateEmployerContact.Request>(url);
        _page = state.Page;
        _showTableLoading = false;
        return result == null
            ? new TableData<ViewEmployerContact.Response> { TotalItems = 0, Items = [] }
            : new TableData<ViewEmployerContact.Response> { TotalItems = result.TotalCount, Items = result.Contacts };
    }

    /// <summary>
    /// Raised by _editContext.Validate() in SubmitAsync.
    /// </summary>
    private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);
    }

    private async Task OnSearchAsync(string value)
    {
        _searchTerm = value;
        await ReloadCreateTable();
    }

    private async Task SubmitAsync(int contactId)
    {
        // These fields are set before Validate so the validator sees the chosen ids; a contactId
        // of 0 fails with "Please select a contact."
        _model.EmployerId = EmployerId;
        _model.ContactId = contactId;
        _model.Page = _page;
        var formIsValid = _editContext.Validate();
        if (formIsValid)
        {
            formIsValid = await RunValidationAndCreateItemAsync();
        }

        if (formIsValid)
        {
            _snackbar.Add("Contact successfully added.", Severity.Success);
            // This may close this dialog and open the contact-list dialog before the parent table
            // reloads.
            await OpenContactListDialogIfNecessaryAsync(contactId);
            await ReloadTable.InvokeAsync();
            StateHasChanged();
        }

        // replace the table either way, bc the user might be creating a contact with a similar
        // name to the one they searched, and definitely be editing their search after submitting
        // the first form.
        await ReloadCreateTable();
    }

    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        // Regenerate copies only the scalar fields, so the posted body carries no Contacts list.
        var recreatedModel = _model.Regenerate();
        recreatedModel.EmployerId = EmployerId;

        var requestResult = await authClient.PostAsJsonAsync("api/EmployerContact/Create/V1", recreatedModel);
        // Only a 400 counts as failure here; any other status returns true.
        if (requestResult.StatusCode == System.Net.HttpStatusCode.BadRequest)
        {
            // The message store is replaced with one built from the server's errors before the
            // form is told to re-render them.
            _validationErrors = await requestResult.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();
            return false;
        }

        return true;
    }

    public Task ReloadCreateTable()
    {
        // Reload re-runs ServerReloadAsync with the table's current state and picks up the latest
        // _searchTerm.
        _table.Reload();
        return Task.CompletedTask;
    }

    private async Task OpenContactListDialogIfNecessaryAsync(int contactId)
    {
        // The lookup is scoped to both the employer and the contact; the follow-up dialog opens
        // only when at least one list comes back.
        var url = $"api/ContactList/ViewAllByEmployer/V1?employerId={EmployerId}&contactId={contactId}";
        var response = await authClient.GetFromJsonAsync<ViewAllContactLists.Response>(url);
        if (response!.ContactLists.Any())
        {
            await OpenViewContactListDialog(contactId);
        }
    }

    private Task OpenViewContactListDialog(int contactId)
    {
        // This dialog closes first, so the follow-up replaces it rather than stacking on top.
        _mudDialog.Close();
        const string dialogTitle = "Add contact to contact list?";
        var parameters = new DialogParameters
        {
            ["DialogContent"] = OpenAddContactListMemberDialog(EmployerId, contactId)
        };
        _dialogService.Show<FADialog>(dialogTitle, parameters);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The fragment's sequence numbers 82 to 85 are fixed. ReloadTable is passed through so the
    /// contact-list component can refresh the parent table.
    /// </summary>
    public RenderFragment OpenAddContactListMemberDialog(int employerId, int contactId) => builder =>
    {
        builder.OpenComponent<EmployerContactLists>(82);
        builder.AddComponentParameter(83, "ContactId", contactId);
        builder.AddComponentParameter(84, "EmployerId", EmployerId);
        builder.AddComponentParameter(85, "ReloadTable", EventCallback.Factory.Create(this, ReloadTable));
        builder.CloseComponent();
    };
}
