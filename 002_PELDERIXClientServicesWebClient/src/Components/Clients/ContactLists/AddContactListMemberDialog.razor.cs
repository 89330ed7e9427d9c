/*
 * Dialog that lists contacts not yet in one contact list, paged and sorted by the server, and adds
 * a picked contact as a member with the recipient type passed in by the parent. The table fetches
 * each page through ServerReloadAsync, which builds its query from the table state, the
 * related-contacts switch and the search term. Search and toggle update that state and then reload
 * the table. Picking a contact fills the shared request model, validates it through the edit
 * context and posts it. On success the parent's table is reloaded, a snackbar is shown and the
 * dialog closes.
 */
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Validation;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.Create;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.ContactLists.ContactListMember.Model.Create;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.ViewAllNotInContactList;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using System.Net;
using System.Net.Http.Json;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists;

[Authorize(Policy = "IsEnabled")]
public partial class AddContactListMemberDialog : ComponentBase
{
    /// <summary>
    /// Cascaded by the hosting dialog service; SubmitAsync closes it after a successful add.
    /// </summary>
    [CascadingParameter] private MudDialogInstance _mudDialog { get; set; }
    [Inject] private AuthClient _authClient { get; set; }
    [Inject] private ISnackbar _snackbar { get; set; }

    [Parameter] public EmailRecipientType EmailRecipientType { get; set; }
    [Parameter] public EventCallback ReloadTable { get; set; }
    [Parameter] public int ContactListId { get; set; }

    /// <summary>
    /// After a 400 response this is replaced by the store from GetValidationErrorsAsync, so later
    /// client-side validation writes into that store.
    /// </summary>
    private  ValidationMessageStore _validationErrors;
    private readonly CreateContactListMemberValidator _validator = new();
    /// <summary>
    /// One request model shared by the edit context, the validator and SubmitAsync; each submission
    /// overwrites its ids.
    /// </summary>
    private readonly CreateContactListMember.Request _model = new();
    private EditContext _editContext;
    private FAServerTable<ViewContact.Response> _table;
    private bool _showTableLoading = true;
    private string _searchTerm = "";
    private bool _relatedContactsSwitch { get; set; } = true;

    protected override Task OnInitializedAsync()
    {
        // The edit context must exist before the message store is bound to it, and the handler
        // makes Validate() run the FluentValidation rules.
        _editContext = new EditContext(_model);
        _editContext.OnValidationRequested += ValidateAllAsync;
        _validationErrors = new ValidationMessageStore(_editContext);

        return Task.CompletedTask;
    }

    private async Task<TableData<ViewContact.Response>> ServerReloadAsync(
        TableState state)
    {
        _showTableLoading = true;

        // Example: list 7, switch on, page 0, size 10 gives
        // "...contactListId=7&onlyShowRelated=True&page=0&pageSize=10&..." with the sort direction
        // written by its enum name.
        var uri = string.Format("api/Contact/ViewAllNotInContactList/V1?contactListId={0}&onlyShowRelated={1}&page={2}&pageSize={3}&sortDirection={4}&sortLabel={5}",
            ContactListId,
            _relatedContactsSwitch,
            state.Page,
            state.PageSize,
            state.SortDirection,
            state.SortLabel);

        // The search term is added only when it is non-empty, and it is escaped so characters such
        // as spaces or "&" cannot split the query.
        if (!string.IsNullOrEmpty(_searchTerm))
        {
            uri += string.Format("&searchTerm={0}", Uri.EscapeDataString(_searchTerm));
        }

        var response =  await _authClient.GetFromJsonAsync<ViewAllContactsNotInContactList.Response>(uri);

        _showTableLoading = false;

        // A null body becomes an empty page with a total of zero, so the table still renders.
        return response is null ? new TableData<ViewContact.Response>() { TotalItems = 0, Items = Enumerable.Empty<ViewContact.Response>() }
            : new TableData<ViewContact.Response>() { TotalItems = response.TotalCount, Items = response.Contacts };
    }

    private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);
    }

    private async Task OnSearchAsync(string value)
    {
        _searchTerm = value;
        _table.Reload();
    }

    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        var request = _model.Regenerate();

        var response = await _authClient.PostAsJsonAsync(
            "api/ContactListMember/Create/V1",
            request);

        // Only a 400 response counts as failure here. Its validation errors are mapped onto the
        // form fields and redrawn, and the dialog stays open.
        if (response.StatusCode == HttpStatusCode.BadRequest)
        {
            _validationErrors = await response.GetValidationErrorsAsync(
                _editContext,
                _model);

            _editContext.NotifyValidationStateChanged();

            return false;
        }
        else
        {
            return true;
        }
    }

    private async Task SubmitAsync(int contactId)
    {
        _model.ContactId = contactId;
        _model.ContactListId = ContactListId;
        _model.EmailRecipientTypeId = EmailRecipientType.Value;

        // Validate raises OnValidationRequested and then reports whether the edit context holds
        // any messages.
        var valid = _editContext.Validate();

        if (valid)
        {
            valid = await RunValidationAndCreateItemAsync();
        }

        if (valid)
        {
            _snackbar.Add("Contact successfully added.", Severity.Success);

            // The parent's table is reloaded before closing, so the new member shows once the
            // dialog is gone.
            await ReloadTable.InvokeAsync();
            StateHasChanged();
            _mudDialog.Close();
        }
    }

    private async Task SetNewContactAsync(int contactId)
    {
        await SubmitAsync(contactId);
        StateHasChanged();
    }

    private async Task ToggleRelatedContactsAsync()
    {
        // Switches between related-only and all contacts; the reload sends the new flag in the
        // next query.
        _relatedContactsSwitch = !_relatedContactsSwitch;
        _table.Reload();
    }
}
