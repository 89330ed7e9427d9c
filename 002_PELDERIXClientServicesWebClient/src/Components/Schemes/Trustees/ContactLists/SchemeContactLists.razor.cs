/*
 * Lists the contact lists for a scheme and contact in a paged, searchable table, and adds the
 * contact to a chosen list with a chosen email recipient type. ServerReloadAsync turns a table's
 * paging and sort state into a query and seeds each row's recipient type from the server.
 * SubmitAsync fills the single shared request, runs client validation through the edit context,
 * then posts. The parent is told to reload, and the table is reloaded after every submit.
 * OnInitializedAsync must run first, because it builds the edit context and message store that
 * validation uses.
 */
using System.Net;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.ContactLists.ContactListMember.Model.Create;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Components;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using Microsoft.AspNetCore.Components.Web;

namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.Trustees.ContactLists;

[Authorize(Policy = "IsEnabled")]
public partial class SchemeContactLists : ComponentBase
{
    private readonly CreateContactListMemberValidator _validator = new();

    /// <summary>
    /// One request object serves every row; SubmitAsync overwrites its ids before each add.
    /// </summary>
    private readonly CreateContactListMember.Request _model = new();

    /// <summary>
    /// Maps a contact list id to the recipient type id selected for that row.
    /// </summary>
    private readonly Dictionary<int, int> _selectedEmailRecipientTypeIds = new();

    private bool _showTableLoading = true;
    private string _searchTerm = "";

    /// <summary>
    /// Groups rows by ClientName, and the groups start collapsed.
    /// </summary>
    private readonly TableGroupDefinition<ViewContactList.Response> _groupDefinition =
        new()
        {
            Expandable = true,
            IsInitiallyExpanded = false,
            Selector = (e) => e.ClientName,
            GroupName = ""
        };
    
    
    [Inject]
    private ISnackbar _snackbar { get; set; } = null!;

    [Parameter]
    public int ContactId { get; set; }
    
    [Parameter]
    public int SchemeId { get; set; }

    [Parameter]
    public EmailRecipientType EmailRecipientType { get; set; }

    [Parameter]
    public EventCallback ReloadTable { get; set; }

    [Inject]
    private AuthClient authClient { get; set; } = null!;

    private ValidationMessageStore _validationErrors = null!;
    private EditContext _editContext = null!;
    
    private FAServerTable<ViewContactList.Response> _table = null!;

    protected override Task OnInitializedAsync()
    {
        _editContext = new EditContext(_model);
        // Hooking this handler makes the _editContext.Validate() call in SubmitAsync run the
        // validator.
        _editContext.OnValidationRequested += ValidateAllAsync;
        _validationErrors = new ValidationMessageStore(_editContext);
        
        return Task.CompletedTask;
    }

    private async Task<TableData<ViewContactList.Response>> ServerReloadAsync(TableState state)
    {
        _showTableLoading = true;
        
        // For example, schemeId 5, contactId 9, page 0 and pageSize 10 give
        // "...?schemeId=5&contactId=9&page=0&pageSize=10&sortDirection=...&sortLabel=...".
        string url = $"api/ContactList/ViewAllByScheme/V1?schemeId={SchemeId}&contactId={ContactId}&page={state.Page}&pageSize={state.PageSize}&sortDirection={state.SortDirection}&sortLabel={state.SortLabel}";
        
        if (!string.IsNullOrEmpty(_searchTerm))
        {
            // Escaping keeps the search text from breaking the query; for example, "a&b" becomes
            // "a%26b".
            url += $"&name={Uri.EscapeDataString(_searchTerm)}";
        }
        
        ViewAllContactLists.Response? result = await authClient.GetFromJsonAsync<ViewAllContactLists.Response>(url);

        if (result is not null)
        {
            if (result.ContactLists.Any())
            {
                foreach (ViewContactList.Response contactList in result.ContactLists)
                {
                    // A reload overwrites any dropdown choice that was not submitted with the
                    // server's stored value.
                    _selectedEmailRecipientTypeIds[contactList.Id] = contactList.ContactEmailRecipientTypeId;
                }
            }
            
            _showTableLoading = false;
            return new TableData<ViewContactList.Response>
            {
                TotalItems = result.TotalCount,
                Items = result.ContactLists
            };
        }

        // A null response is shown as an empty table with zero items.
        _showTableLoading = false;
        return new TableData<ViewContactList.Response>
        {
            TotalItems = 0,
            Items = []
        };
    }

    private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);
    }

    private void OnSearch(string value)
    {
        _searchTerm = value;
        
        ReloadCreateTable();
    }

    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        // The ContactId is set on the regenerated request so the post carries this component's
        // contact.
        CreateContactListMember.Request model = _model.Regenerate();

        model.ContactId = ContactId;

        var httpReturn = await authClient.PostAsJsonAsync($"api/ContactListMember/Create/V1", model);

        // Only status 400 counts as failure here; any other status returns true.
        if (httpReturn.StatusCode == HttpStatusCode.BadRequest)
        {
            // The message store is replaced with the server's errors, mapped onto _model. The
            // notify call then makes them appear in the form.
            _validationErrors = await httpReturn.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();
            return false;
        }

        return true;
    }

    private async Task SubmitAsync(int contactListId)
    {
        _model.ContactId = ContactId;
        _model.ContactListId = contactListId;
        // When a list has no entry in the map, the recipient type id is 0.
        _model.EmailRecipientTypeId = _selectedEmailRecipientTypeIds.GetValueOrDefault(contactListId);
        bool isValid = _editContext.Validate();

        if (isValid)
        {
            isValid = await RunValidationAndCreateItemAsync();
        }

        if (isValid)
        {
            _snackbar.Add("Trustee successfully added to Contact List.", Severity.Success);
            // The parent reloads first, and this component's table reloads afterwards below.
            await ReloadTable.InvokeAsync();
            StateHasChanged();
        }
        
        // The table reloads whether or not the add succeeded.
        ReloadCreateTable();
    }

    private Task OnEmailRecipientIdDropdownChanged(int value, int contactListId)
    {
        // The choice is held only in memory until SubmitAsync reads it for this list.
        _selectedEmailRecipientTypeIds[contactListId] = value;
        
        return Task.CompletedTask;
    }

    /// <summary>
    /// This method is public, so the parent or the search box can refresh the rows.
    /// </summary>
    public void ReloadCreateTable()
    {
        _table.Reload();
    }
}
