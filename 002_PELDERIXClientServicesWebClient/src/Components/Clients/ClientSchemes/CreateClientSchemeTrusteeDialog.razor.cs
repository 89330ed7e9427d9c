/*
 * A dialog for adding a trustee to a scheme, either by picking an existing contact from a
 * searchable, server-paged table or by creating a new contact in a nested create-contact
 * component. OnInitializedAsync wires the edit context and validation store, then builds the two
 * tab fragments that BuildRenderTree hands to FATabs. The table pulls pages through
 * ServerReloadAsync, which uses the current search term and records the page index. Clicking a
 * row's Add button runs SubmitAsync: client-side validation, then a POST, and on success a
 * snackbar, an optional contact-list dialog and a refresh of the parent table.
 */
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes.ContactList;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.Create;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.Trustees.Create.Model;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.ClientServices.Web.Client.Validation.Schemes.Trustee;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Net;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes;

[Authorize(Policy = "IsEnabled")]
public class CreateClientSchemeTrusteeDialog : ComponentBase
{
    /// <summary>
    /// Holds the two tab definitions; it is filled once in OnInitializedAsync and passed by
    /// reference to FATabs.
    /// </summary>
    private readonly List<FATabView> _tabs = [];
    private readonly CreateTrusteeValidator _validator = new();
    private readonly CreateTrustee.Request _model = new();

    /// <summary>
    /// Assigned only by the component reference capture in ExistingContactTab, so it stays null
    /// until the existing-contact tab has rendered the table.
    /// </summary>
    private FAServerTable<ViewContact.Response> _table = null!;

    /// <summary>
    /// Empty means no searchTerm query parameter is sent, so the server returns unfiltered
    /// contacts.
    /// </summary>
    private string _searchTerm = "";
    private bool _showTableLoading = true;

    /// <summary>
    /// Replaced wholesale after a server 400 in RunValidationAndCreateItemAsync, so it does not
    /// always remain the store created in OnInitializedAsync.
    /// </summary>
    private ValidationMessageStore _validationErrors = null!;
    private EditContext _editContext = null!;
    /// <summary>
    /// The last page index the table requested, or null before the first load; SubmitAsync copies
    /// it onto the model.
    /// </summary>
    private int? _page = null;

    [Inject] private AuthClient _authClient { get; set; } = null!;
    [Inject] private ISnackbar _snackbar { get; set; } = null!;
    [Inject] private IDialogService _dialogService { get; set; } = null!;
    /// <summary>
    /// Supplied by the enclosing MudBlazor dialog; it is used to close this dialog before the
    /// contact-list dialog opens.
    /// </summary>
    [CascadingParameter] MudDialogInstance _mudDialog { get; set; } = null!;

    /// <summary>
    /// Supplied by the parent so that it can refresh its own trustee list; it is invoked after a
    /// successful add and also passed down to both nested components.
    /// </summary>
    [Parameter] public EventCallback ReloadTable { get; set; }
    [Parameter] public int SchemeId { get; set; }
    [Parameter] public int ClientId { get; set; }

    protected override Task OnInitializedAsync()
    {
        _editContext = new EditContext(_model);
        // EditContext.Validate raises this event, so subscribing here is what makes the Validate
        // call in SubmitAsync run the FluentValidation-style rules.
        _editContext.OnValidationRequested += ValidateAllAsync;
        _validationErrors = new ValidationMessageStore(_editContext);

        // Clearing first keeps a repeated initialization from appending duplicate tabs.
        _tabs.Clear();
        // The fragments are built once but read fields such as _searchTerm and _showTableLoading
        // each time they render, so later state changes still show.
        _tabs.Add(new FATabView { Content = ExistingContactTab(), Name = "Existing contact", Id = Guid.NewGuid() });
        _tabs.Add(new FATabView { Content = NewContactTab(), Name = "New contact", Id = Guid.NewGuid() });
        return Task.CompletedTask;
    }

    /// <summary>
    /// Called by the server table whenever it needs a page; for example, schemeId 5, page 0, page
    /// size 10 and no search give
    /// api/Trustee/FilterCreate/V1?schemeId=5&amp;page=0&amp;pageSize=10&amp;sortDirection=None (or
    /// the current sort).
    /// </summary>
    private async Task<TableData<ViewContact.Response>> ServerReloadAsync(TableState state)
    {
        _showTableLoading = true;
        string uri = $"api/Trustee/FilterCreate/V1?schemeId={SchemeId}&page={state.Page}&pageSize={state.PageSize}&sortDirection={state.SortDirection}";

        if (!string.IsNullOrEmpty(_searchTerm))
        {
            // Escaping keeps characters such as & or spaces in a search like "Smith & Co" from
            // splitting the query string.
            uri += $"&searchTerm={Uri.EscapeDataString(_searchTerm)}";
        }

        // The filter endpoint's payload is read into the create-request model, whose TotalCount
        // and Contacts fields carry the page.
        CreateTrustee.Request? response = await _authClient.GetFromJsonAsync<CreateTrustee.Request>(uri);

        _page = state.Page;
        _showTableLoading = false;

        // A null body yields an empty page with a total of zero rather than an error.
        if (response is null)
            return new TableData<ViewContact.Response>() { TotalItems = 0, Items = Enumerable.Empty<ViewContact.Response>() };

        return new TableData<ViewContact.Response>() { TotalItems = response.TotalCount, Items = response.Contacts };
    }

    /// <summary>
    /// The handler is an event target, so it returns void; the awaited FrontEndValidation call
    /// fills _validationErrors for the model.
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

    /// <summary>
    /// Only a 400 response is treated as a failure; any other status code returns true and counts
    /// as a successful add.
    /// </summary>
    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        // Regenerate produces the request that is posted, so SchemeId is set on that object as
        // well as on _model.
        CreateTrustee.Request request = _model.Regenerate();
        request.SchemeId = SchemeId;
        HttpResponseMessage response = await _authClient.PostAsJsonAsync("api/Trustee/Create/V1", request);
        if (response.StatusCode == HttpStatusCode.BadRequest)
        {
            // Server validation messages are mapped onto the model's fields, and
            // NotifyValidationStateChanged makes the form redraw them.
            _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();
            return false;
        }

        return true;
    }

    /// <summary>
    /// Runs per row: the clicked contact's Id becomes ContactId, and client validation must pass
    /// before the POST is attempted.
    /// </summary>
    private async Task SubmitAsync(int contactId)
    {
        _model.SchemeId = SchemeId;
        _model.ContactId = contactId;
        _model.Page = _page;

        // The ClientId parameter is captured before the awaits so that the contact-list dialog
        // gets the value current at the time of the click.
        int clientId = ClientId;

        bool validationPassed = _editContext.Validate();

        if (validationPassed)
        {
            validationPassed = await RunValidationAndCreateItemAsync();
        }

        if (validationPassed)
        {
            _snackbar.Add("Trustee successfully added.", Severity.Success);
            // This may close this dialog, so it runs before the parent refresh and the final
            // StateHasChanged.
            await OpenContactListDialogIfNecessaryAsync(clientId, contactId);
            await ReloadTable.InvokeAsync();
            StateHasChanged();
        }

        // The table is reloaded whether or not the add succeeded, so an added contact drops out of
        // the selectable list.
        await ReloadCreateTable();
    }

    private async Task OpenContactListDialogIfNecessaryAsync(int clientId, int contactId)
    {
        string uri = $"api/ContactList/ViewAllByScheme/V1?schemeId={SchemeId}&contactId={contactId}";
        // The dialog is opened only when the server returns at least one contact list for this
        // scheme and contact.
        bool hasExistingContactLists = (await _authClient.GetFromJsonAsync<ViewAllContactLists.Response>(uri)).ContactLists.Any();

        if (hasExistingContactLists)
        {
            await OpenViewContactListDialog(clientId, contactId);
        }
    }

    /// <summary>
    /// Depends on _table having been captured; calling it before the existing-contact tab has
    /// rendered dereferences the null field.
    /// </summary>
    public Task ReloadCreateTable()
    {
        _table.Reload();
        return Task.CompletedTask;
    }

    private Task OpenViewContactListDialog(int clientId, int contactId)
    {
        // This dialog closes first, so the contact-list dialog replaces it instead of stacking on
        // top.
        _mudDialog.Close();

        DialogParameters parameters = new()
        {
            ["DialogContent"] = OpenAddContactListMemberDialog(clientId, contactId)
        };

        _dialogService.Show<FADialog>("Add to existing contact list", parameters);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Hand-written render tree in which sequence numbers must stay fixed literals per position for
    /// Blazor's diffing, and the fragment methods below continue the numbering from 15 up to 79.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent(0, typeof(MudGrid));
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(builder =>
        {
            builder.OpenComponent(2, typeof(MudItem));
            builder.AddComponentParameter(3, "xs", 12);
            builder.AddComponentParameter(4, "sm", 12);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(builder =>
            {
                builder.OpenComponent(6, typeof(FATabs));
                builder.AddComponentParameter(7, "_tabs", _tabs);
                builder.AddComponentParameter(8, "WithinDialog", true);
                builder.AddComponentParameter(9, "Elevation", 0);
                builder.AddComponentParameter(10, "Rounded", true);
                builder.AddComponentParameter(11, "PanelClass", "pt-2 pb-2");
                builder.AddComponentParameter(12, "HideSlider", true);
                builder.AddComponentParameter(13, "Colour", MudBlazor.Color.Transparent);
                builder.AddComponentParameter(14, "MinimumTabWidth", "20px");
                builder.CloseComponent();
            }));
            builder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the content for the follow-up dialog, passing the client, the contact and the
    /// parent's refresh callback to ClientSchemeContactLists.
    /// </summary>
    public RenderFragment OpenAddContactListMemberDialog(int clientId, int contactId)
    {
        return builder =>
        {
            builder.OpenComponent(15, typeof(ClientSchemeContactLists));
            builder.AddComponentParameter(16, "ClientId", clientId);
            builder.AddComponentParameter(17, "ContactId", contactId);
            builder.AddComponentParameter(18, "ReloadTable", EventCallback.Factory.Create(this, ReloadTable));
            builder.CloseComponent();
        };
    }

    public RenderFragment ExistingContactTab()
    {
        return builder =>
        {
            builder.OpenComponent(19, typeof(EditForm));
            builder.AddComponentParameter(20, "EditContext", _editContext);
            // EditForm supplies its context to the child content, but the fragment uses
            // _editContext directly, and both are the same instance.
            builder.AddAttribute(21, "ChildContent", (RenderFragment<EditContext>)(context => builder =>
            {
                builder.OpenComponent(22, typeof(MudGrid));
                builder.AddComponentParameter(23, "Class", "mb-4");
                builder.AddAttribute(24, "ChildContent", (RenderFragment)(builder =>
                {
                    builder.OpenComponent(25, typeof(MudItem));
                    builder.AddComponentParameter(26, "xs", 12);
                    builder.AddComponentParameter(27, "md", 12);
                    builder.AddAttribute(28, "ChildContent", (RenderFragment)(builder =>
                    {
                        builder.OpenComponent(29, typeof(FASearch<string>));
                        builder.AddComponentParameter(30, "StyleVariant", FAVariant.Primary);
                        builder.AddComponentParameter(31, "Search", _searchTerm);
                        // Each search change stores the term and reloads the table, which calls
                        // ServerReloadAsync again with the new filter.
                        builder.AddComponentParameter(32, "SearchChanged", EventCallback.Factory.Create<string>(this, OnSearchAsync));
                        builder.CloseComponent();
                    }));
                    builder.CloseComponent();
                }));
                builder.CloseComponent();
                builder.AddMarkupContent(33, "\r\n        ");
                builder.OpenComponent(34, typeof(FAServerTable<ViewContact.Response>));
                builder.AddComponentParameter(35, "Loading", _showTableLoading);
                builder.AddComponentParameter(36, "LoadingColor", MudBlazor.Color.Transparent);
                builder.AddComponentParameter(37, "Class", "mb-4");
                // The table drives paging and sorting and receives its rows from
                // ServerReloadAsync.
                builder.AddComponentParameter(38, "ServerData", (Func<TableState, Task<TableData<ViewContact.Response>>>)(ServerReloadAsync));
                builder.AddComponentParameter(39, "HeaderContent", (RenderFragment)(builder =>
                {
                    builder.OpenComponent(40, typeof(MudTh));
                    builder.AddAttribute(41, "ChildContent", (RenderFragment)(builder =>
                    {
                        builder.OpenComponent(42, typeof(MudTableSortLabel<ViewContact.Response>));
                        builder.AddAttribute(43, "ChildContent", (RenderFragment)(builder =>
                        {
                            builder.AddContent(44, "Firstname");
                        }));
                        builder.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.AddMarkupContent(45, "\r\n                ");
                    builder.OpenComponent(46, typeof(MudTh));
                    builder.AddAttribute(47, "ChildContent", (RenderFragment)(builder =>
                    {
                        builder.OpenComponent(48, typeof(MudTableSortLabel<ViewContact.Response>));
                        builder.AddAttribute(49, "ChildContent", (RenderFragment)(builder =>
                        {
                            builder.AddContent(50, "Surname");
                        }));
                        builder.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.AddMarkupContent(51, "\r\n                ");
                    builder.OpenComponent(52, typeof(MudTh));
                    builder.AddComponentParameter(53, "Class", "button-column");
                    builder.CloseComponent();
                }));
                builder.AddComponentParameter(54, "RowTemplate", (RenderFragment<ViewContact.Response>)(contact => builder =>
                {
                    builder.OpenComponent(55, typeof(MudTd));
                    builder.AddComponentParameter(56, "DataLabel", "Name");
                    builder.AddAttribute(57, "ChildContent", (RenderFragment)(builder =>
                    {
                        builder.AddContent(58, contact.Firstname);
                    }));
                    builder.CloseComponent();
                    builder.AddMarkupContent(59, "\r\n                ");
                    builder.OpenComponent(60, typeof(MudTd));
                    builder.AddComponentParameter(61, "DataLabel", "Surname");
                    builder.AddAttribute(62, "ChildContent", (RenderFragment)(builder =>
                    {
                        builder.AddContent(63, contact.Surname);
                    }));
                    builder.CloseComponent();
                    builder.AddMarkupContent(64, "\r\n                ");
                    builder.OpenComponent(65, typeof(MudTd));
                    builder.AddComponentParameter(66, "Style", "text-align: right; pa-1");
                    builder.AddAttribute(67, "ChildContent", (RenderFragment)(builder =>
                    {
                        builder.OpenComponent(68, typeof(FAButton));
                        builder.AddComponentParameter(69, "Color", MudBlazor.Color.Success);
                        builder.AddComponentParameter(70, "StartIcon", @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z""/>");
                        // The lambda captures each row's contact, so every Add button submits its
                        // own contact's Id.
                        builder.AddComponentParameter(71, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SubmitAsync(contact.Id)));
                        builder.AddAttribute(72, "ChildContent", (RenderFragment)(builder =>
                        {
                            builder.AddContent(73, "Add");
                        }));
                        builder.CloseComponent();
                    }));
                    builder.CloseComponent();
                }));
                // After rendering, the created table instance is stored so that ReloadCreateTable
                // can trigger a reload.
                builder.AddComponentReferenceCapture(74, value => _table = (FAServerTable<ViewContact.Response>)value);
                builder.CloseComponent();
            }));
            builder.CloseComponent();
        };
    }

    /// <summary>
    /// The nested create-contact component handles the new-contact path on its own and receives the
    /// parent's ReloadTable directly, not through SubmitAsync.
    /// </summary>
    public RenderFragment NewContactTab()
    {
        return builder =>
        {
            builder.OpenComponent(75, typeof(CreateContactDialog));
            builder.AddComponentParameter(76, "ClientId", ClientId);
            // The cast is needed because the child's SchemeId parameter takes a nullable int, and
            // the parameter type must match exactly at runtime.
            builder.AddComponentParameter(77, "SchemeId", (int?)SchemeId);
            builder.AddComponentParameter(78, "IsClientSpecific", true);
            builder.AddComponentParameter(79, "ReloadTable", ReloadTable);
            builder.CloseComponent();
        };
    }
}
