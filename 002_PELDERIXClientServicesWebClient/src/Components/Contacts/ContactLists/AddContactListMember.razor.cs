/*
 * Adds one contact to contact lists it is not yet in. The table loads each page of such lists from
 * the server through ServerReloadAsync, using the table's paging and sorting and the current
 * search term. A dictionary keeps each row's chosen email recipient type. SubmitAsync copies a
 * row's values into _model and validates it on the client through the EditContext. It then posts
 * the copy and shows any BadRequest errors as field messages. OnInitializedAsync must run before
 * SubmitAsync, because the edit context and message store are only created there.
 */
using PELDERIX.ClientServices.Web.Client.Components.Contacts.ContactLists.ContactListMember.Model.Create;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Abstracts;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using System.Net;

namespace PELDERIX.ClientServices.Web.Client.Components.Contacts.ContactLists;

[Authorize(Policy = "IsEnabled")]
public partial class AddContactListMember
{
    private readonly CreateContactListMemberValidator _validator = new();

    private string _searchTerm = "";

    /// <summary>
    /// Created over _editContext at init, then replaced by the store that GetValidationErrorsAsync
    /// returns after a BadRequest.
    /// </summary>
    private ValidationMessageStore? _validationErrors;

    [Inject]
    private ISnackbar _snackbar { get; set; } = null!;

    [Inject]
    private AuthClient _authClient { get; set; } = null!;
    
    [Parameter] 
    public int ContactId { get; set; }
    [Parameter] 
    public EmailRecipientType EmailRecipientType { get; set; }

    private readonly CreateContactListMember.Request _model = new();

    /// <summary>
    /// Maps contact list id to the chosen recipient type id. It is filled on each table load,
    /// changed by the row dropdowns and read by SubmitAsync.
    /// </summary>
    private readonly Dictionary<int, int> _selectedEmailRecipientTypeIds = new();
    
    [Parameter]
    public EventCallback ReloadTable { get; set; }
    
    private EditContext? _editContext = null;
    private FAServerTable<ViewContactList.Response>? _table;
    
    private bool _showTableLoading = true;

    protected override Task OnInitializedAsync()
    {
        _editContext = new EditContext(_model);
        // Hooked so that _editContext.Validate() in SubmitAsync runs the shared validator against
        // _model.
        _editContext.OnValidationRequested += ValidateAllAsync;
        _validationErrors = new ValidationMessageStore(_editContext);

        return Task.CompletedTask;
    }

    private async Task<TableData<ViewContactList.Response>> ServerReloadAsync(TableState state)
    {
        _showTableLoading = true;
        // With ContactId 5, page 0 and page size 10, the query starts
        // "api/ContactList/ViewAllContactListsContactNotIn/V1?contactId=5&page=0&pageSize=10&".
        var query = $"api/ContactList/ViewAllContactListsContactNotIn/V1?" +
                    $"contactId={ContactId}&" +
                    $"page={state.Page}&" +
                    $"pageSize={state.PageSize}&" +
                    $"sortDirection={state.SortDirection}&" +
                    $"sortLabel={state.SortLabel}";

        if (!string.IsNullOrEmpty(_searchTerm))
        {
            // Escaping keeps characters like '&' or spaces in the search from splitting the query
            // string, so "A&B" is sent as "A%26B".
            query += $"&name={Uri.EscapeDataString(_searchTerm)}";
        }
        
        var data = await _authClient.GetFromJsonAsync<ViewAllContactLists.Response>(query, false);

        if (data != null)
        {
            if (data.ContactLists.Any())
            {
                foreach (var contactList in data.ContactLists)
                {
                    // Each list on the loaded page is reset to type id 1, so a reload replaces any
                    // dropdown choice made before it.
                    _selectedEmailRecipientTypeIds[contactList.Id] = 1;
                }
            }
            
            _showTableLoading = false;
            return new TableData<ViewContactList.Response>()
            {
                TotalItems = data.TotalCount,
                Items = data.ContactLists
            };
        }

        // A null response gives an empty page with a total of zero.
        _showTableLoading = false;
        return new TableData<ViewContactList.Response>()
        {
            TotalItems = 0,
            Items = []
        };
    }

    private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
        => await FrontEndValidation.Run(_validationErrors!, _validator, _model, _editContext!);
    
    /// <summary>
    /// Rows are grouped by ClientName, and groups start collapsed.
    /// </summary>
    private readonly TableGroupDefinition<ViewContactList.Response> _groupDefinition = new()
    {
        Expandable = true,
        IsInitiallyExpanded = false,
        Selector = (e) => e.ClientName,
        GroupName = ""
    };
    
    /// <summary>
    /// ServerReloadAsync reads _searchTerm, so the term must be stored before the reload.
    /// </summary>
    private async Task OnSearchAsync(string? value)
    {
        _searchTerm = value;
        await ReloadCreateTable();
    }
    
    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        // The request is sent as a copy of _model, with ContactId set on the copy.
        var request = _model.Regenerate();

        request.ContactId = ContactId;

        var response = await _authClient.PostAsJsonAsync("api/ContactListMember/Create/V1", request);
        
        // Only BadRequest counts as failure, so any other status returns true.
        if (response.StatusCode is HttpStatusCode.BadRequest)
        {
            _validationErrors = await response.GetValidationErrorsAsync(_editContext!, _model);

            // Tells the form to redraw with the server's messages.
            _editContext!.NotifyValidationStateChanged();

            return false;
        }

        return true;
    }

    /// <summary>
    /// Submits one row, where contactListId identifies the list picked in the table.
    /// </summary>
    private async Task SubmitAsync(int contactListId)
    {
        _model.ContactId = ContactId;
        _model.ContactListId = contactListId;
        // A list with no dictionary entry sends 0, for example list 7 before any table load.
        _model.EmailRecipientTypeId = _selectedEmailRecipientTypeIds.GetValueOrDefault(contactListId);
        
        var isValid = _editContext!.Validate();

        if (isValid)
        {
            isValid = await RunValidationAndCreateItemAsync();
        }

        if (isValid)
        {
            _snackbar.Add("Contact successfully added to Contact List.", Severity.Success);
            await ReloadTable.InvokeAsync();
        }

        // The table reloads whatever the outcome, which also resets every row's recipient type to
        // 1.
        await ReloadCreateTable();
    }
    
    private Task OnEmailRecipientIdDropdownChanged(int value, int contactListId)
    {
        _selectedEmailRecipientTypeIds[contactListId] = value;
        
        return Task.CompletedTask;
    }

    public Task ReloadCreateTable()
    {
        // _table must already be assigned here, or this throws a NullReferenceException.
        _table!.Reload();
        
        return Task.CompletedTask;
    }
}
