/*
 * Dialog for adding a trustee to a scheme, either by picking an existing contact from a
 * server-paged, searchable table or by creating a new contact in a second tab. The table fetches
 * pages through ServerReloadAsync, which records the current page. Clicking Add on a row fills the
 * shared _model, validates it client-side through _editContext, then posts it, turning a 400
 * response into field messages. After a successful add it shows a snackbar, may replace this
 * dialog with a contact-list dialog, asks the parent to reload, and then refreshes its own table.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.Create;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.Trustees.ContactLists;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.Trustees.Create.Model;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.ClientServices.Web.Client.Validation.Schemes.Trustee;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.Trustees.Create;

[Authorize(Policy = "IsEnabled")]
public class CreateTrusteeDialog : ComponentBase
{
    /// <summary>
    /// SVG markup handed to the StartIcon parameter of every row's Add button.
    /// </summary>
    private const string AddIconSvg = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>";

    private readonly CreateTrusteeValidator _validator = new();
    private readonly CreateTrustee.Request _model = new();
    /// <summary>
    /// Tied to _editContext in OnInitializedAsync; RunValidationAndCreateItemAsync replaces it with
    /// the store built from a 400 response.
    /// </summary>
    private ValidationMessageStore _validationErrors = null!;
    private EditContext _editContext = null!;
    private string _searchTerm = string.Empty;
    private bool _showTableLoading = true;
    /// <summary>
    /// Set by the component reference capture in BuildExistingContactForm and null until the table
    /// first renders, so ReloadCreateTable must not run before then.
    /// </summary>
    private FAServerTable<ViewContact.Response> _table = null!;
    /// <summary>
    /// Last page index the table requested; SubmitAsync copies it into _model.Page, and it stays
    /// null until the first load.
    /// </summary>
    private int? _page;

    [Inject] private HttpClients.AuthClient _authClient { get; set; } = null!;
    [Inject] private ISnackbar _snackbar { get; set; } = null!;
    [Inject] private IDialogService _dialogService { get; set; } = null!;
    [CascadingParameter] private MudDialogInstance? _mudDialog { get; set; } = null!;
    /// <summary>
    /// Invoked after a successful add so the parent can refresh, and also forwarded to the child
    /// create-contact and contact-list components.
    /// </summary>
    [Parameter] public EventCallback ReloadTable { get; set; }
    [Parameter] public int SchemeId { get; set; }

    protected override Task OnInitializedAsync()
    {
        // The EditContext wraps the same _model that SubmitAsync fills, so Validate checks the
        // chosen scheme and contact. The message store must be tied to this context for both
        // client and server messages to show.
        _editContext = new EditContext(_model);
        _editContext.OnValidationRequested += ValidateAllAsync;
        _validationErrors = new ValidationMessageStore(_editContext);

        return Task.CompletedTask;
    }
    
    /// <summary>
    /// ServerData callback of the table that builds the query from the table's page, page size and
    /// sort state. For example, page 2, size 10 and sort label Email give
    /// ...&amp;page=2&amp;pageSize=10&amp;...&amp;sortLabel=Email. The search term is escaped and
    /// appended only when non-empty. A null response yields an empty table with zero items.
    /// </summary>
    private async Task<TableData<ViewContact.Response>> ServerReloadAsync(TableState state)
    {
        _showTableLoading = true;
        var url = $"api/Trustee/FilterCreate/V1?schemeId={SchemeId}&page={state.Page}&pageSize={state.PageSize}&sortDirection={state.SortDirection}&sortLabel={state.SortLabel}";
        if(!string.IsNullOrEmpty(_searchTerm))
        {
            url += $"&searchTerm={Uri.EscapeDataString(_searchTerm)}";
        }
        
        var response = await _authClient.GetFromJsonAsync<CreateTrustee.Request>(url);
        _page = state.Page;
        _showTableLoading = false;
        
        return response == null ? 
        new TableData<ViewContact.Response>
        {
            TotalItems = 0,
            Items = []
        } : 
        new TableData<ViewContact.Response>
        {
            TotalItems = response.TotalCount,      
            Items = response.Contacts
        };
    }

    /// <summary>
    /// Handler for OnValidationRequested, whose delegate needs a void signature; it passes the
    /// shared store, validator, model and context to FrontEndValidation.
    /// </summary>
    private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);
    }

    /// <summary>
    /// The term is stored first because ServerReloadAsync reads _searchTerm when the reload runs.
    /// </summary>
    private void OnSearch(string value)
    {
        _searchTerm = value;
        ReloadCreateTable();
    }

    /// <summary>
    /// Posts a copy made by Regenerate, which leaves out Contacts, with SchemeId set again. Only a
    /// 400 response counts as failure: its validation errors are loaded into the store and the form
    /// is told to redraw its messages. Any other status returns true.
    /// </summary>
    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        var request = _model.Regenerate();
        request.SchemeId = SchemeId;
        
        var response = await _authClient.PostAsJsonAsync("api/Trustee/Create/V1", request);
        if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
        {
            _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// The model is filled with the chosen contact before Validate, so the validator sees it; the
    /// server call is skipped if client validation fails. Success shows a snackbar, may open the
    /// contact-list dialog and then has the parent reload. The create table is reloaded whether or
    /// not the add succeeded.
    /// </summary>
    private async Task SubmitAsync(int contactId)
    {
        _model.SchemeId = SchemeId;
        _model.ContactId = contactId;
        _model.Page = _page;

        var isValid = _editContext.Validate();
        if (isValid)
        {
            isValid = await RunValidationAndCreateItemAsync();
        }
        if (isValid)
        {
            _snackbar.Add("Trustee successfully added.", Severity.Success);
            
            await OpenContactListDialogIfNecessaryAsync(contactId);
            await ReloadTable.InvokeAsync();            
            
            StateHasChanged();
        }
        ReloadCreateTable();
    }
    
    /// <summary>
    /// The contact-list dialog opens only when the server returns at least one contact list for
    /// this scheme and contact.
    /// </summary>
    private async Task OpenContactListDialogIfNecessaryAsync(int contactId)
    {
        var url = $"api/ContactList/ViewAllByScheme/V1?schemeId={SchemeId}&contactId={contactId}";
        var contactLists = await _authClient.GetFromJsonAsync<ViewAllContactLists.Response>(url);
        if (contactLists.ContactLists.Any())
        {
            await OpenViewContactListDialog(contactId);
        }
    }

    /// <summary>
    /// Makes the table call its ServerData callback, ServerReloadAsync, again with the current
    /// search term.
    /// </summary>
    public void ReloadCreateTable()
    {
        _table.Reload();
    }

    /// <summary>
    /// Closes this dialog before showing an FADialog whose content lists the scheme's contact lists
    /// for the contact. Show is not awaited, so the returned task is already complete.
    /// </summary>
    private Task OpenViewContactListDialog(int contactId)
    {
        _mudDialog!.Close();

        var parameters = new DialogParameters<FADialog>
        {
            { x => x.DialogContent, OpenAddContactListMemberDialog(SchemeId, contactId) },
        };

        _dialogService.Show<FADialog>("Add to existing contact list", parameters);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Renders two tabs: one for picking an existing contact and one for creating a new contact.
    /// Sequence numbers are fixed literals so Blazor's diff can match frames between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTabs>(0);
        builder.AddComponentParameter(1, "Elevation", 0);
        builder.AddComponentParameter(2, "Rounded", true);
        builder.AddComponentParameter(3, "ApplyEffectsToContainer", true);
        builder.AddComponentParameter(4, "AlwaysShowScrollButtons", false);
        builder.AddComponentParameter(5, "HideSlider", true);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(tabs =>
        {
            tabs.OpenComponent<MudTabPanel>(7);
            tabs.AddComponentParameter(8, "Text", "Existing Contact");
            tabs.AddAttribute(9, "ChildContent", (RenderFragment)BuildExistingContactTab);
            tabs.CloseComponent();

            tabs.OpenComponent<MudTabPanel>(10);
            tabs.AddComponentParameter(11, "Text", "New Contact");
            tabs.AddAttribute(12, "ChildContent", (RenderFragment)BuildNewContactTab);
            tabs.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildExistingContactTab(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(2);
            grid.AddComponentParameter(3, "xs", 12);
            grid.AddComponentParameter(4, "sm", 12);
            grid.AddAttribute(5, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<EditForm>(6);
                item.AddComponentParameter(7, "EditContext", _editContext);
                // The form's context argument is unused; the content comes from
                // BuildExistingContactForm, and the form is bound through _editContext.
                item.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => BuildExistingContactForm));
                item.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildExistingContactForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddComponentParameter(1, "Class", "mb-4");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(3);
            grid.AddComponentParameter(4, "xs", 12);
            grid.AddComponentParameter(5, "md", 12);
            grid.AddAttribute(6, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<FASearch<string>>(7);
                item.AddComponentParameter(8, "StyleVariant", FAVariant.Primary);
                item.AddComponentParameter(9, "Search", _searchTerm);
                item.AddComponentParameter(10, "SearchChanged", EventCallback.Factory.Create<string>(this, OnSearch));
                item.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        builder.CloseComponent();

        // Loading follows _showTableLoading, which ServerReloadAsync sets before each fetch and
        // clears after it.
        builder.OpenComponent<FAServerTable<ViewContact.Response>>(11);
        builder.AddComponentParameter(12, "Loading", _showTableLoading);
        builder.AddComponentParameter(13, "LoadingProgressColor", Color.Transparent);
        builder.AddComponentParameter(14, "Class", "mb-4");
        builder.AddComponentParameter(15, "ServerData", new Func<TableState, Task<TableData<ViewContact.Response>>>(ServerReloadAsync));
        builder.AddComponentParameter(16, "HeaderContent", (RenderFragment)BuildTableHeader);
        builder.AddComponentParameter(17, "RowTemplate", (RenderFragment<ViewContact.Response>)BuildTableRow);
        builder.AddComponentReferenceCapture(18, table => _table = (FAServerTable<ViewContact.Response>)table);
        builder.CloseComponent();
    }

    private void BuildTableHeader(RenderTreeBuilder builder)
    {
        // The SortLabel values Firstname and Email reach the server as sortLabel; the third, empty
        // header sits above the Add buttons.
        builder.OpenComponent<MudTh>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(th =>
        {
            th.OpenComponent<MudTableSortLabel<ViewContact.Response>>(2);
            th.AddComponentParameter(3, "SortLabel", "Firstname");
            th.AddAttribute(4, "ChildContent", (RenderFragment)(label => label.AddContent(5, "Name")));
            th.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudTh>(6);
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(th =>
        {
            th.OpenComponent<MudTableSortLabel<ViewContact.Response>>(8);
            th.AddComponentParameter(9, "SortLabel", "Email");
            th.AddAttribute(10, "ChildContent", (RenderFragment)(label => label.AddContent(11, "Email")));
            th.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudTh>(12);
        builder.AddComponentParameter(13, "Class", "button-column");
        builder.CloseComponent();
    }

    /// <summary>
    /// Each row shows the first name and surname joined by a space, the email, and an Add button
    /// that passes contact.Id to SubmitAsync.
    /// </summary>
    private RenderFragment BuildTableRow(ViewContact.Response contact) => builder =>
    {
        builder.OpenComponent<MudTd>(0);
        builder.AddComponentParameter(1, "DataLabel", "Name");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(td =>
        {
            td.AddContent(3, contact.Firstname);
            td.AddContent(4, " ");
            td.AddContent(5, contact.Surname);
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudTd>(6);
        builder.AddComponentParameter(7, "DataLabel", "Email");
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(td => td.AddContent(9, contact.Email)));
        builder.CloseComponent();

        builder.OpenComponent<MudTd>(10);
        builder.AddComponentParameter(11, "Style", "text-align: right;");
        builder.AddComponentParameter(12, "Class", "pa-1 mobile-remove-before-tag");
        builder.AddAttribute(13, "ChildContent", (RenderFragment)(td =>
        {
            td.OpenComponent<FAButton>(14);
            td.AddComponentParameter(15, "Color", Color.Success);
            td.AddComponentParameter(16, "StartIcon", AddIconSvg);
            td.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SubmitAsync(contact.Id)));
            td.AddAttribute(18, "ChildContent", (RenderFragment)(button => button.AddContent(19, "Add")));
            td.CloseComponent();
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// Embeds the contact-creation component for this scheme, with SchemeId cast to int? to match
    /// its parameter and IsClientSpecific turned off.
    /// </summary>
    private void BuildNewContactTab(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CreateContactDialog>(0);
        builder.AddComponentParameter(1, "SchemeId", (int?)SchemeId);
        builder.AddComponentParameter(2, "IsClientSpecific", false);
        builder.AddComponentParameter(3, "ReloadTable", EventCallback.Factory.Create(this, ReloadTable));
        builder.CloseComponent();
    }
    
    /// <summary>
    /// Builds the SchemeContactLists content for the contact-list dialog, passing this component's
    /// SchemeId and the given contactId.
    /// </summary>
    public RenderFragment OpenAddContactListMemberDialog(int schemeId, int contactId) => __builder2 =>
    {
        __builder2.OpenComponent<SchemeContactLists>(0);
        __builder2.AddComponentParameter(1, "SchemeId", SchemeId);
        __builder2.AddComponentParameter(2, "ContactId", contactId);
        __builder2.AddComponentParameter(3, "ReloadTable", EventCallback.Factory.Create(this, ReloadTable));
        __builder2.CloseComponent();
    };
}
