/*
 * Shows an employer's contact lists in a paged, server-loaded table and lets the user add the
 * current contact to one of them, with an email recipient type chosen per row. Each page load
 * queries the API with paging, sort and an optional name filter, and caches each list's recipient
 * type id by list id. Dropdown changes overwrite those cached ids. Submitting reads the cached id,
 * validates the shared request model, posts it and, on success, tells the parent through
 * ReloadTable before reloading its own table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.ContactLists.ContactListMember.Model.Create;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Library.Abstracts;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.WebUtilities;
using MudBlazor;
using Color = MudBlazor.Color;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerContacts.ContactLists;

[Authorize(Policy = "IsEnabled")]
public partial class EmployerContactLists
{
    [Inject] private ISnackbar _snackbar { get; set; }
    [Inject] private AuthClient authClient { get; set; }
    [Parameter] public int ContactId { get; set; }
    [Parameter] public int EmployerId { get; set; }
    [Parameter] public EmailRecipientType EmailRecipientType { get; set; }
    [Parameter] public EventCallback ReloadTable { get; set; }

    private ValidationMessageStore _validationErrors;
    private EditContext _editContext;
    private readonly CreateContactListMemberValidator _validator = new();
    private string _searchTerm = "";
    private FAServerTable<ViewContactList.Response> _table;
    private readonly CreateContactListMember.Request _model = new();
    /// <summary>
    /// Maps contact list id to the recipient type id for that row. Each page load refills it from
    /// the server, so a reload replaces choices not yet submitted for rows on that page.
    /// </summary>
    private readonly Dictionary<int, int> _selectedEmailRecipientTypeIds = new();
    private bool _showTableLoading = true;

    /// <summary>
    /// Builds the EditContext over _model and subscribes ValidateAllAsync, so the later Validate
    /// call in SubmitAsync runs the front-end validator on this model.
    /// </summary>
    protected override Task OnInitializedAsync()
    {
        _editContext = new EditContext(_model);
        _editContext.OnValidationRequested += ValidateAllAsync;
        _validationErrors = new ValidationMessageStore(_editContext);
        return Task.CompletedTask;
    }

    private async Task<TableData<ViewContactList.Response>> ServerReloadAsync(TableState state)
    {
        _showTableLoading = true;

        var url = $"api/ContactList/ViewAllByEmployer/V1?employerId={EmployerId}&contactId={ContactId}&page={state.Page}&pageSize={state.PageSize}&sortDirection={state.SortDirection}&sortLabel={state.SortLabel}";
        if (!string.IsNullOrEmpty(_searchTerm))
        {
            // The search term is free text, so it is escaped before going into the query string.
            url += $"&name={Uri.EscapeDataString(_searchTerm)}";
        }

        var response = await authClient.GetFromJsonAsync<ViewAllContactLists.Response>(url);

        if (response != null)
        {
            if (response.ContactLists.Any())
            {
                foreach (var item in response.ContactLists)
                {
                    // Indexer assignment adds or overwrites, so ids already seen on other pages
                    // keep their entries.
                    _selectedEmailRecipientTypeIds[item.Id] = item.ContactEmailRecipientTypeId;
                }
            }

            _showTableLoading = false;
            return new TableData<ViewContactList.Response>() { TotalItems = response.TotalCount, Items = response.ContactLists };
        }

        // A null response becomes an empty page with a total of zero.
        _showTableLoading = false;
        return new TableData<ViewContactList.Response>() { TotalItems = 0, Items = Enumerable.Empty<ViewContactList.Response>() };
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

    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        // The object returned by Regenerate is what gets posted, and ContactId is set on it
        // explicitly.
        var createContactListMember = _model.Regenerate();
        createContactListMember.ContactId = ContactId;
        var response = await authClient.PostAsJsonAsync("api/ContactListMember/Create/V1", createContactListMember);

        // Only a 400 status returns false, after the server's validation messages are loaded into
        // the edit context. Any other status returns true.
        if (response.StatusCode == HttpStatusCode.BadRequest)
        {
            _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();
            return false;
        }

        return true;
    }

    private async Task SubmitAsync(int contactListId)
    {
        _model.ContactId = ContactId;
        _model.ContactListId = contactListId;
        // A list id with no cached entry gives 0.
        _model.EmailRecipientTypeId = _selectedEmailRecipientTypeIds.GetValueOrDefault(contactListId);

        var isValid = _editContext.Validate();

        // The create request is only sent once client-side validation passes.
        if (isValid == true)
        {
            isValid = await RunValidationAndCreateItemAsync();
        }

        if (isValid == true)
        {
            _snackbar.Add("Contact successfully added to Contact List.", Severity.Success);
            await ReloadTable.InvokeAsync();
            StateHasChanged();
        }

        // The table reloads whether or not the add succeeded, which also refreshes the cached
        // recipient type ids from the server.
        await ReloadCreateTable();
    }

    private Task OnEmailRecipientIdDropdownChanged(int value, int contactListId)
    {
        _selectedEmailRecipientTypeIds[contactListId] = value;

        return Task.CompletedTask;
    }

    public Task ReloadCreateTable()
    {
        // Relies on _table being bound from the markup before any search or submit calls this.
        _table.Reload();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Groups rows by client name, collapsed at first, with an empty group label.
    /// </summary>
    private readonly TableGroupDefinition<ViewContactList.Response> _groupDefinition = new()
    {
        Expandable = true,
        IsInitiallyExpanded = false,
        Selector = e => e.ClientName,
        GroupName = "",
    };
}
