/*
 * Lets a user link a contact to an employer from a dialog. A paged, searchable server table lists
 * employers, leaving out any whose id is in EmployerIds, and each row's Add button calls
 * SubmitAsync with that employer's id. SubmitAsync fills the shared request with ContactId and the
 * chosen id, runs client-side validation through the EditContext, and then posts the request; a
 * 400 reply is turned back into validation messages. On success the dialog closes, a snackbar
 * confirms, and the parent's ReloadTable callback runs, and the dialog's own table reloads after
 * every attempt. The search box and ServerReloadAsync share _searchTerm, which is added to the
 * query.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerContacts.Create;
using static PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerContacts.Create.Model.CreateEmployerContact;
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Extensions.CustomMudBlazor.Table;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Net;
using System.Net.Http.Json;

namespace PELDERIX.ClientServices.Web.Client.Components.Contacts.Employers
{
    [Authorize(Policy = "IsEnabled")]
    public class AddEmployerContactDialog : ComponentBase
    {
        /// <summary>
        /// Validates _modelToSend, not the EditContext's model; ValidateAllAsync hands it to
        /// FrontEndValidation.Run.
        /// </summary>
        private readonly CreateEmployerContactValidator _validator = new();

        /// <summary>
        /// Backs the EditContext and the server error mapping only; table rows come from each
        /// ServerReloadAsync response, not from this object.
        /// </summary>
        private readonly ViewAllEmployers.Response _model = new();

        /// <summary>
        /// One request is reused for every Add click; SubmitAsync overwrites ContactId and
        /// EmployerId before each validation and post.
        /// </summary>
        private readonly Request _modelToSend = new();

        /// <summary>
        /// An empty term means no name filter is added to the query.
        /// </summary>
        private string _searchTerm = "";

        /// <summary>
        /// Created in OnInitializedAsync and replaced by the store returned after a 400 reply.
        /// </summary>
        private ValidationMessageStore? _validationErrors;

        private EditContext? _editContext;

        /// <summary>
        /// Passed to the table's Loading attribute; ServerReloadAsync sets it true on entry and
        /// false on both return paths.
        /// </summary>
        private bool _showTableLoading = true;

        /// <summary>
        /// Filled by the component reference capture in BuildRenderTree, so it is null until the
        /// first render and ReloadCreateTable must not run before then.
        /// </summary>
        private FAServerTable<ViewEmployer.Response> _table = default!;

        private readonly int? _page;

        [Inject]
        private AuthClient _authClient { get; set; } = default!;

        [Inject]
        private ISnackbar _snackbar { get; set; } = default!;

        [CascadingParameter]
        private MudDialogInstance _mudDialog { get; set; } = default!;

        /// <summary>
        /// Invoked after a successful add so the owner can refresh its own list; by then the dialog
        /// has already been closed.
        /// </summary>
        [Parameter]
        public EventCallback ReloadTable { get; set; }

        [Parameter]
        public int ContactId { get; set; }

        /// <summary>
        /// Ids of employers already linked to the contact; rows with these ids are dropped from
        /// each loaded page.
        /// </summary>
        [Parameter]
        public IEnumerable<int> EmployerIds { get; set; } = new List<int>();

        protected override Task OnInitializedAsync()
        {
            // The validation handler and message store are attached to this context before the
            // first render, because the EditForm and SubmitAsync both use it.
            _editContext = new EditContext(_model);
            _editContext.OnValidationRequested += ValidateAllAsync;
            _validationErrors = new ValidationMessageStore(_editContext);

            return Task.CompletedTask;
        }

        /// <summary>
        /// The table calls this whenever it needs a page (first render, paging, sorting, Reload).
        /// It builds the query string from the table state, fetches one page and hides
        /// already-linked employers.
        /// </summary>
        private async Task<TableData<ViewEmployer.Response?>> ServerReloadAsync(TableState state)
        {
            _showTableLoading = true;

            // Example: page 2, page size 10, ascending sort on the Name column gives
            // ?page=2&pageSize=10&sortDirection=Ascending&sortLabel=name_field.
            var filters = $"api/Employer/ViewAll/V1/?page={state.Page}&pageSize={state.PageSize}&sortDirection={state.SortDirection}&sortLabel={state.SortLabel}";

            if (!string.IsNullOrEmpty(_searchTerm))
            {
                // Escaping keeps characters such as & or spaces from breaking the query; for
                // example "A&B Ltd" becomes name=A%26B%20Ltd.
                filters += $"&name={Uri.EscapeDataString(_searchTerm)}";
            }

            var response = await _authClient.GetFromJsonAsync<ViewAllEmployers.Response>(filters);

            if (response is not null)
            {
                if (EmployerIds.Any())
                {
                    // The filter works on the page the server already returned, so a page can hold
                    // fewer rows than pageSize while TotalItems still carries the server's count.
                    response.Employers = response.Employers.Where(x => !EmployerIds.Any(y => y == x.Id));
                }
                
                _showTableLoading = false;
                return new TableData<ViewEmployer.Response?>
                {
                    TotalItems = response.TotalCount,
                    Items = response.Employers
                };
            }

            // A null body yields an empty table with zero items.
            _showTableLoading = false;
            return new TableData<ViewEmployer.Response?>
            {
                TotalItems = 0,
                Items = []
            };
        }

        /// <summary>
        /// Runs on every EditContext.Validate call; it checks _modelToSend with the validator and
        /// writes messages into _validationErrors.
        /// </summary>
        private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
        {
            await FrontEndValidation.Run(_validationErrors, _validator, _modelToSend, _editContext); ;
        }

        private async Task OnSearchAsync(string value)
        {
            // The term is stored first because ServerReloadAsync reads _searchTerm when the reload
            // fetches the page.
            _searchTerm = value;
            await ReloadCreateTable();
        }

        /// <summary>
        /// Posts the request. Only a 400 BadRequest counts as failure: the returned errors are
        /// mapped onto the form and false is returned. Any other status returns true.
        /// </summary>
        private async Task<bool> RunValidationAndCreateItemAsync()
        {
            var createEmployerResponse = await _authClient.PostAsJsonAsync("api/EmployerContact/Create/V1", _modelToSend);

            if (createEmployerResponse.StatusCode == HttpStatusCode.BadRequest)
            {
                _validationErrors = await createEmployerResponse.GetValidationErrorsAsync(_editContext!, _model);
                // Tells the form that the messages changed, so they show without another
                // validation run.
                _editContext!.NotifyValidationStateChanged();

                return false;
            }

            return true;
        }

        private async Task SubmitAsync(int employerId)
        {
            // Both ids are set before Validate because the validation handler checks _modelToSend.
            _modelToSend.ContactId = ContactId;
            _modelToSend.EmployerId = employerId;

            // The server call is made only when client-side validation passes; isValid then
            // carries the server result into the success branch.
            var isValid = _editContext!.Validate();

            if (isValid)
            {
                isValid = await RunValidationAndCreateItemAsync();
            }

            if (isValid)
            {
                _mudDialog.Close();

                _snackbar.Add("Employer successfully added.", Severity.Success);

                await ReloadTable.InvokeAsync();
            }

            // Runs on both success and failure, so the list refreshes after each attempt.
            await ReloadCreateTable();
        }

        /// <summary>
        /// Asks the table to fetch again through ServerReloadAsync; Reload's result is not awaited
        /// and the method returns at once.
        /// </summary>
        public Task ReloadCreateTable()
        {
            _table.Reload();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Builds the markup in code: a full-width grid item holds an EditForm bound to
        /// _editContext, with a search box above a server table of employers. The sequence numbers
        /// are fixed literals so Blazor's diff can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<MudItem>(2);
                gridBuilder.AddAttribute(3, "xs", 12);
                gridBuilder.AddAttribute(4, "sm", 12);
                gridBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<EditForm>(6);
                    itemBuilder.AddAttribute(7, "EditContext", _editContext);
                    itemBuilder.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
                    {
                        formBuilder.OpenComponent<MudGrid>(9);
                        formBuilder.AddAttribute(10, "Class", "mb-6");
                        formBuilder.AddAttribute(11, "ChildContent", (RenderFragment)(searchGridBuilder =>
                        {
                            searchGridBuilder.OpenComponent<MudItem>(12);
                            searchGridBuilder.AddAttribute(13, "xs", 12);
                            searchGridBuilder.AddAttribute(14, "md", 12);
                            searchGridBuilder.AddAttribute(15, "ChildContent", (RenderFragment)(searchItemBuilder =>
                            {
                                searchItemBuilder.OpenComponent<FASearch<string>>(16);
                                searchItemBuilder.AddAttribute(17, "StyleVariant", FAVariant.Primary);
                                searchItemBuilder.AddAttribute(18, "Search", _searchTerm);
                                // Each change of the search text calls OnSearchAsync, which
                                // reloads the table; passing this as the receiver re-renders the
                                // dialog after the handler finishes.
                                searchItemBuilder.AddAttribute(19, "SearchChanged", EventCallback.Factory.Create<string>(this, OnSearchAsync));
                                searchItemBuilder.CloseComponent();
                            }));
                            searchGridBuilder.CloseComponent();
                        }));
                        formBuilder.CloseComponent();

                        formBuilder.OpenComponent<FAServerTable<ViewEmployer.Response>>(20);
                        formBuilder.AddAttribute(21, "Loading", _showTableLoading);
                        formBuilder.AddAttribute(22, "LoadingProgressColor", Color.Transparent);
                        // The table pulls its pages through ServerReloadAsync; the delegate's item
                        // type differs from the method's only in nullable annotations.
                        formBuilder.AddAttribute(23, "ServerData", new Func<TableState, Task<TableData<ViewEmployer.Response>>>(ServerReloadAsync));
                        formBuilder.AddAttribute(24, "HeaderContent", (RenderFragment)(headerBuilder =>
                        {
                            headerBuilder.OpenComponent<MudTh>(25);
                            headerBuilder.AddAttribute(26, "ChildContent", (RenderFragment)(thBuilder =>
                            {
                                thBuilder.OpenComponent<MudTableSortLabel<ViewEmployer.Response>>(27);
                                // ServerReloadAsync sends this value as sortLabel when the Name
                                // column is sorted.
                                thBuilder.AddAttribute(28, "SortLabel", "name_field");
                                thBuilder.AddAttribute(29, "ChildContent", (RenderFragment)(sortBuilder =>
                                {
                                    sortBuilder.AddContent(30, "Name");
                                }));
                                thBuilder.CloseComponent();
                            }));
                            headerBuilder.CloseComponent();

                            headerBuilder.OpenComponent<MudTh>(31);
                            headerBuilder.AddAttribute(32, "ChildContent", (RenderFragment)(thBuilder =>
                            {
                                thBuilder.AddContent(33, "PSR number");
                            }));
                            headerBuilder.CloseComponent();

                            headerBuilder.OpenComponent<MudTh>(34);
                            headerBuilder.AddAttribute(35, "Class", "button-column");
                            headerBuilder.CloseComponent();
                        }));
                        formBuilder.AddAttribute(36, "RowTemplate", (RenderFragment<ViewEmployer.Response>)(employer => rowBuilder =>
                        {
                            rowBuilder.OpenComponent<MudTd>(37);
                            rowBuilder.AddAttribute(38, "DataLabel", "Name");
                            rowBuilder.AddAttribute(39, "ChildContent", (RenderFragment)(tdBuilder =>
                            {
                                tdBuilder.AddContent(40, employer.Name);
                            }));
                            rowBuilder.CloseComponent();

                            rowBuilder.OpenComponent<MudTd>(41);
                            rowBuilder.AddAttribute(42, "DataLabel", "Status");
                            rowBuilder.AddAttribute(43, "ChildContent", (RenderFragment)(tdBuilder =>
                            {
                                tdBuilder.AddContent(44, employer.CompanyNumber);
                            }));
                            rowBuilder.CloseComponent();

                            rowBuilder.OpenComponent<MudTd>(45);
                            rowBuilder.AddAttribute(46, "Class", "pa-1 mobile-remove-before-tag");
                            rowBuilder.AddAttribute(47, "ChildContent", (RenderFragment)(tdBuilder =>
                            {
                                tdBuilder.OpenComponent<FAButton>(48);
                                tdBuilder.AddAttribute(49, "Color", Color.Success);
                                // StartIcon takes inline SVG markup for the button icon.
                                tdBuilder.AddAttribute(50, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
                                // The lambda captures this row's employer, so each button submits
                                // its own Id.
                                tdBuilder.AddAttribute(51, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SubmitAsync(employer.Id)));
                                tdBuilder.AddAttribute(52, "ChildContent", (RenderFragment)(buttonBuilder =>
                                {
                                    buttonBuilder.AddContent(53, "Add");
                                }));
                                tdBuilder.CloseComponent();
                            }));
                            rowBuilder.CloseComponent();
                        }));
                        // The reference capture comes after all of the table's attributes, as
                        // Blazor requires, and stores the rendered table in _table for later
                        // Reload calls.
                        formBuilder.AddComponentReferenceCapture(54, value => _table = (FAServerTable<ViewEmployer.Response>)value);
                        formBuilder.CloseComponent();
                    }));
                    itemBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
