/*
 * Renders a search box and a server-paged table of the contact lists for ClientId, requested with
 * ContactId as a filter, where each row has an email-recipient-type dropdown and an Add button.
 * The table pulls each page through ServerReload, which also seeds selectedEmailRecipientTypeIds
 * with the server's recipient type per list, and dropdown changes overwrite those entries. Add
 * runs Submit, which fills the shared _model, validates it through the EditContext wired in
 * OnInitializedAsync, posts it, maps a 400 response back to field errors, then notifies the parent
 * and refreshes the table. OnInitializedAsync must run before the first render because the
 * EditForm needs _editContext.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.ContactLists.ContactListMember.Model.Create;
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
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http.Json;
using Response = PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.View.ViewContactList.Response;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes.ContactList
{
    [Authorize(Policy = "IsEnabled")]
    public class ClientSchemeContactLists : ComponentBase
    {
        #region Injections
        [Inject] private ISnackbar Snackbar { get; set; }
        [Inject] private AuthClient authClient { get; set; }
        #endregion

        #region Parameters
        /// <summary>
        /// Used in the query of every table fetch.
        /// </summary>
        [Parameter] public int ClientId { get; set; }
        /// <summary>
        /// Copied onto both _model and the posted request on each submit.
        /// </summary>
        [Parameter] public int ContactId { get; set; } // Contact
        [Parameter] public EmailRecipientType EmailRecipientType { get; set; }
        /// <summary>
        /// Invoked only after a successful add, so the owner can refresh its own view.
        /// </summary>
        [Parameter] public EventCallback ReloadTable { get; set; }
        #endregion

        #region Master Vars
        private ValidationMessageStore _validationErrors;
        private EditContext _editContext;
        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree, so it stays null until the first
        /// render and ReloadCreateTable must not run before then.
        /// </summary>
        private FAServerTable<Response> table;
        readonly CreateContactListMemberValidator _validator = new();
        /// <summary>
        /// An empty value adds no name filter to the fetch URL.
        /// </summary>
        private string searchTerm = "";
        /// <summary>
        /// One request object shared by every row; Submit overwrites its ids each time, so no state
        /// from an earlier row survives.
        /// </summary>
        readonly CreateContactListMember.Request _model = new CreateContactListMember.Request();
        /// <summary>
        /// Maps contact list Id to the chosen recipient type id; entries are never removed, and a
        /// missing key reads as 0 through GetValueOrDefault.
        /// </summary>
        readonly Dictionary<int, int> selectedEmailRecipientTypeIds = new();
        /// <summary>
        /// Starts true so the table shows its loading state until the first fetch finishes.
        /// </summary>
        private bool _showTableLoading = true;
        #endregion

        #region Lifecycle Component Functions
        protected override Task OnInitializedAsync()
        {
            // The context, handler and message store all target the same _model; hooking
            // ValidateAll here is what makes _editContext.Validate() run the client-side rules.
            _editContext = new(_model);
            _editContext.OnValidationRequested += this.ValidateAll;
            _validationErrors = new(_editContext);
            return Task.CompletedTask;
        }
        #endregion

        #region Layout
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so the renderer can match elements across
            // renders; keep each one tied to its source position when editing.
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, "EditContext", _editContext);
            builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<MudGrid>(3);
                formBuilder.AddComponentParameter(4, "Class", "mb-4");
                formBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    gridBuilder.OpenComponent<MudItem>(6);
                    gridBuilder.AddComponentParameter(7, "xs", 12);
                    gridBuilder.AddComponentParameter(8, "md", 12);
                    gridBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenComponent<FASearch<string>>(10);
                        itemBuilder.AddComponentParameter(11, "StyleVariant", FAVariant.Primary);
                        itemBuilder.AddComponentParameter(12, "Search", searchTerm);
                        // Every search change goes to OnSearch, which stores the term and reloads
                        // the table.
                        itemBuilder.AddComponentParameter(13, "SearchChanged", EventCallback.Factory.Create<string>(this, OnSearch));
                        itemBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();

                formBuilder.OpenComponent<FAServerTable<Response>>(14);
                // Passed by value, so a change to _showTableLoading shows only after the component
                // re-renders.
                formBuilder.AddComponentParameter(15, "Loading", _showTableLoading);
                formBuilder.AddComponentParameter(16, "LoadingProgressColor", Color.Transparent);
                formBuilder.AddComponentParameter(17, "NoRecordsFoundText", "No contact lists found. Trustee has already been added to all available contact lists.");
                formBuilder.AddComponentParameter(18, "Breakpoint", Breakpoint.Sm);
                formBuilder.AddComponentParameter(19, "Class", "mb-4");
                // The table calls ServerReload for each page, sort change or Reload request.
                formBuilder.AddComponentParameter(20, "ServerData", new Func<TableState, Task<TableData<Response>>>(ServerReload));
                formBuilder.AddComponentParameter(21, "HeaderContent", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.OpenComponent<MudTh>(22);
                    headerBuilder.AddAttribute(23, "ChildContent", (RenderFragment)(thBuilder => thBuilder.AddContent(24, "Name")));
                    headerBuilder.CloseComponent();

                    headerBuilder.OpenComponent<MudTh>(25);
                    headerBuilder.CloseComponent();

                    headerBuilder.OpenComponent<MudTh>(26);
                    headerBuilder.CloseComponent();
                }));
                formBuilder.AddComponentParameter(27, "RowTemplate", (RenderFragment<Response>)(contactList => rowBuilder =>
                {
                    rowBuilder.OpenComponent<MudTd>(28);
                    rowBuilder.AddComponentParameter(29, "DataLabel", "Name");
                    rowBuilder.AddComponentParameter(30, "Class", "mobile-remove-before-tag justify-center");
                    rowBuilder.AddAttribute(31, "ChildContent", (RenderFragment)(cellBuilder => cellBuilder.AddContent(32, contactList.Name)));
                    rowBuilder.CloseComponent();

                    rowBuilder.OpenComponent<MudTd>(33);
                    rowBuilder.AddComponentParameter(34, "DataLabel", "Email Recipient");
                    rowBuilder.AddAttribute(35, "ChildContent", (RenderFragment)(cellBuilder =>
                    {
                        cellBuilder.OpenComponent<FASelect<int>>(36);
                        cellBuilder.AddComponentParameter(37, "StyleVariant", FAVariant.Primary);
                        // The For expression points at the row's own property, but the displayed
                        // Value comes from the dictionary, so a user choice shows even though the
                        // row object is unchanged.
                        cellBuilder.AddComponentParameter(38, "For", (Expression<Func<int>>)(() => contactList.ContactEmailRecipientTypeId));
                        cellBuilder.AddComponentParameter(39, "Value", selectedEmailRecipientTypeIds.GetValueOrDefault(contactList.Id));
                        // The lambda captures this row's Id, so each dropdown writes only its own
                        // dictionary entry.
                        cellBuilder.AddComponentParameter(40, "ValueChanged", EventCallback.Factory.Create<int>(this, value => OnEmailRecipientIdDropdownChanged(value, contactList.Id)));
                        cellBuilder.AddAttribute(41, "ChildContent", (RenderFragment)(selectBuilder =>
                        {
                            // One option per EmailRecipientType member: the option value is
                            // item.Value and the text is the item itself.
                            foreach (var item in Enumeration.GetAll<EmailRecipientType>())
                            {
                                selectBuilder.OpenComponent<MudSelectItem<int>>(42);
                                selectBuilder.AddComponentParameter(43, "Value", item.Value);
                                selectBuilder.AddAttribute(44, "ChildContent", (RenderFragment)(optionBuilder => optionBuilder.AddContent(45, item)));
                                selectBuilder.CloseComponent();
                            }
                        }));
                        cellBuilder.CloseComponent();
                    }));
                    rowBuilder.CloseComponent();

                    rowBuilder.OpenComponent<MudTd>(46);
                    rowBuilder.AddComponentParameter(47, "Style", "text-align: right;");
                    rowBuilder.AddComponentParameter(48, "Class", "pa-1 mobile-remove-before-tag");
                    rowBuilder.AddAttribute(49, "ChildContent", (RenderFragment)(cellBuilder =>
                    {
                        cellBuilder.OpenComponent<FAButton>(50);
                        cellBuilder.AddComponentParameter(51, "Color", Color.Success);
                        cellBuilder.AddComponentParameter(52, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
                        // Passes the row's list Id, which Submit uses to pick the dictionary entry
                        // and fill _model.
                        cellBuilder.AddComponentParameter(53, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Submit(contactList.Id)));
                        cellBuilder.AddAttribute(54, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(55, "Add")));
                        cellBuilder.CloseComponent();
                    }));
                    rowBuilder.CloseComponent();
                }));
                formBuilder.AddComponentReferenceCapture(56, reference => table = (FAServerTable<Response>)reference);
                formBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
        #endregion

        #region DataGridFunctions

        public Task ReloadCreateTable()
        {
            table.Reload();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Paging and sorting values come straight from the table state; the result's TotalItems
        /// drives the pager.
        /// </summary>
        private async Task<TableData<Response>> ServerReload(TableState state)
        {
            _showTableLoading = true;
            // For example ClientId 5, ContactId 9, page 0 and page size 10 give
            // "...?clientId=5&contactId=9&page=0&pageSize=10&sortDirection=...", with sortLabel
            // left empty when no column is sorted.
            string url = $"api/ContactList/ViewAllByClientWithoutContact/V1?clientId={ClientId}&contactId={ContactId}&page={state.Page}&pageSize={state.PageSize}&sortDirection={state.SortDirection}&sortLabel={state.SortLabel}";

            if(!string.IsNullOrEmpty(searchTerm))
            {
                // Escaped so characters such as "&" in the term become "%26" rather than splitting
                // the query.
                url += $"&name={Uri.EscapeDataString(searchTerm)}";
            }

            var response = await authClient.GetFromJsonAsync<ViewAllContactLists.Response>(url);

            if (response != null)
            {
                if (response.ContactLists.Any())
                {
                    foreach (var item in response.ContactLists)
                    {
                        // Each fetch resets the entries for the lists on this page to the server's
                        // values, replacing any unsaved dropdown choice for them.
                        selectedEmailRecipientTypeIds[item.Id] = item.ContactEmailRecipientTypeId;
                    }
                }

                _showTableLoading = false;
                return new TableData<Response>() { TotalItems = response.TotalCount, Items = response.ContactLists };
            }

            _showTableLoading = false;
            // A null body yields an empty page with zero total.
            return new TableData<Response>() { TotalItems = 0, Items = Enumerable.Empty<Response>() };
        }
        #endregion

        #region Submit form
        /// <summary>
        /// async void because the EditContext event has a void signature; the run fills
        /// _validationErrors from _validator's rules for _model.
        /// </summary>
        private async void ValidateAll(object sender, ValidationRequestedEventArgs args)
        {
            await FrontEndValidation.Run<CreateContactListMember.Request>(_validationErrors, _validator, _model, _editContext);
        }

        private async Task OnSearch(string value)
        {
            searchTerm = value;
            await ReloadCreateTable();
        }

        private async Task<bool> RunValidationAndCreateItem()
        {
            // The posted request is built from _model by Regenerate, and ContactId is set on it
            // again.
            CreateContactListMember.Request request = _model.Regenerate();
            request.ContactId = ContactId;

            var response = await authClient.PostAsJsonAsync($"api/ContactListMember/Create/V1", request);

            //Runs the backend validations
            if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                // The 400 body is turned into a new message store for _editContext, which replaces
                // the field so later client validations use it; the notify call makes the form
                // show the messages.
                _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
                _editContext.NotifyValidationStateChanged();
                return false;
            }

            // Only a 400 status returns false; every other status returns true.
            return true;
        }

        private async Task Submit(int contactListId)
        {
            _model.ContactId = ContactId;
            _model.ContactListId = contactListId;
            // With no dictionary entry for the list, the recipient type id sent is 0.
            _model.EmailRecipientTypeId = selectedEmailRecipientTypeIds.GetValueOrDefault(contactListId);

            // Validate raises OnValidationRequested, which runs ValidateAll, and then reports
            // whether the context holds any messages.
            var isValid = _editContext.Validate();

            if (isValid)
            {
                isValid = await RunValidationAndCreateItem();
            }

            if (isValid)
            {
                Snackbar.Add("Trustee successfully added to Contact List.", Severity.Success);
                // The parent is told first, then this component re-renders with the success
                // message shown.
                await ReloadTable.InvokeAsync();
                StateHasChanged();
            }

            // Runs whether or not the add succeeded, so the table is refetched after every click.
            await ReloadCreateTable();
        }
        #endregion

        #region Events
        private Task OnEmailRecipientIdDropdownChanged(int value, int contactListId)
        {
            // Only stored; nothing is sent until that row's Add button runs Submit.
            selectedEmailRecipientTypeIds[contactListId] = value;
            return Task.CompletedTask;
        }
        #endregion
    }
}
