/*
 * Shows one client's contracts in a server-paged, sortable and searchable table inside a card,
 * with per-row edit, view, download and remove controls and an upload button below. The table
 * fetches each page through ServerReloadAsync. That method builds a query from ClientId, the
 * table's paging and sort state and the current search term, then fetches it with the
 * authenticated client. Searching stores the term and reloads the table through the reference
 * captured during rendering, so ReloadTable needs a completed first render. Edit, remove and
 * upload controls appear only when the user is not limited to their own records. Dialogs get
 * ClientId and callbacks that refresh the parent's tables.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientContracts.Model.ViewAllByClient;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Create;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Edit;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.ConfirmationDeleteDialog;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.Azure.Storage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System.Net.Http.Json;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientContracts
{
    /// <summary>
    /// Access to the component is gated by the authorization policy named IsEnabled.
    /// </summary>
    [Authorize(Policy = "IsEnabled")]
    public class ClientContracts : ComponentBase
    {
        #region Properties
        /// <summary>
        /// Set by the reference capture in BuildRenderTree and null until the table has rendered
        /// once; ReloadTable dereferences it, so reloads must not be triggered before that.
        /// </summary>
        FAServerTable<PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Model.View.ViewContract.Response> _table;
        /// <summary>
        /// Read by ServerReloadAsync on every fetch; while it is empty no searchTerm parameter is
        /// added to the query.
        /// </summary>
        private string _searchTerm = "";
        /// <summary>
        /// Starts true so the table shows its loading state before the first page arrives, and is
        /// cleared after each fetch in ServerReloadAsync.
        /// </summary>
        private bool _showTableLoading = true;

        /// <summary>
        /// The client whose contracts are listed; it goes into the list, download and delete URLs
        /// and into the create, edit and view dialogs.
        /// </summary>
        [Parameter]
        public int ClientId { get; set; }

        [Inject]
        private IJSRuntime _jS { get; set; }

        [Inject]
        private IDialogService _dialogService { get; set; }

        [Inject]
        private AuthClient _authClient { get; set; }

        [Inject]
        private ICurrentUserService _currentUser { get; set; }

        /// <summary>
        /// Supplied by the parent and handed to the create and edit dialogs; ReloadAllTablesAsync
        /// also invokes it first.
        /// </summary>
        [Parameter]
        public EventCallback ReloadContractsTable { get; set; }
        /// <summary>
        /// Invoked only from ReloadAllTablesAsync, which runs after a confirmed delete or from the
        /// view dialog's reload callback.
        /// </summary>
        [Parameter]
        public EventCallback ReloadServicesTable { get; set; }

        /// <summary>
        /// True for users limited to their own records; it hides the edit and remove cells, their
        /// two header cells and the upload button.
        /// </summary>
        private bool _isViewOwn;

        #endregion

        protected override void OnInitialized()
        {
            // Read only here, so the flag keeps its first value for the component's lifetime even
            // if the user's rights change later.
            _isViewOwn = _currentUser.IsViewOwn();
        }

        /// <summary>
        /// The render tree is built by hand, and each sequence number is a literal so Blazor's
        /// diffing can match frames between renders. When editing, keep numbers fixed per call site
        /// and pair every Open with its Close.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FACard>(0);
            builder.AddComponentParameter(1, "Title", "Contracts");
            builder.AddComponentParameter(2, "Class", "mt-4");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder builder2)
            {
                builder2.OpenComponent<MudGrid>(4);
                builder2.AddComponentParameter(5, "Class", "mb-4");
                builder2.AddAttribute(6, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder builder3)
                {
                    builder3.OpenComponent<MudItem>(7);
                    builder3.AddComponentParameter(8, "xs", 12);
                    builder3.AddComponentParameter(9, "md", 12);
                    builder3.AddAttribute(10, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder builder4)
                    {
                        // The search box shows _searchTerm, and every change goes to
                        // OnSearchAsync, which triggers a fresh server fetch rather than filtering
                        // loaded rows.
                        builder4.OpenComponent<FASearch<string>>(11);
                        builder4.AddComponentParameter(12, "StyleVariant", FAVariant.Primary);
                        builder4.AddComponentParameter(13, "Search", _searchTerm);
                        builder4.AddComponentParameter(14, "SearchChanged", EventCallback.Factory.Create<string>(this, OnSearchAsync));
                        builder4.CloseComponent();
                    });
                    builder3.CloseComponent();
                });
                builder2.CloseComponent();

                builder2.OpenComponent<FAServerTable<ViewContract.Response>>(16);
                builder2.AddComponentParameter(17, "Loading", _showTableLoading);
                builder2.AddComponentParameter(18, "LoadingProgressColor", Color.Transparent);
                builder2.AddComponentParameter(19, "Class", "mb-4");
                // The table calls ServerReloadAsync with its current page, page size and sort
                // state whenever it needs data, including after Reload.
                builder2.AddComponentParameter(20, "ServerData", new Func<TableState, Task<TableData<ViewContract.Response>>>(ServerReloadAsync));
                builder2.AddComponentParameter(21, "HeaderContent", (RenderFragment)delegate (RenderTreeBuilder builder3)
                {
                    builder3.OpenComponent<MudTh>(22);
                    builder3.AddAttribute(23, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder builder4)
                    {
                        builder4.OpenComponent<MudTableSortLabel<ViewContract.Response>>(24);
                        // This label is sent as sortLabel when the user sorts by the name column;
                        // the other columns have no sort label.
                        builder4.AddComponentParameter(25, "SortLabel", "documentid_field");
                        builder4.AddAttribute(26, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder builder5)
                        {
                            builder5.AddContent(27, "Name");
                        });
                        builder4.CloseComponent();
                    });
                    builder3.CloseComponent();

                    builder3.OpenComponent<MudTh>(29);
                    builder3.AddComponentParameter(30, "Class", "icon-only-header");
                    builder3.AddAttribute(31, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder builder4)
                    {
                        builder4.AddContent(32, "Date");
                    });
                    builder3.CloseComponent();

                    // These three untitled header cells and the two conditional ones below line up
                    // with the row cells. Both header and row have five unconditional cells, plus
                    // two more when _isViewOwn is false.
                    builder3.OpenComponent<MudTh>(34);
                    builder3.AddComponentParameter(35, "Class", "icon-only-header");
                    builder3.CloseComponent();

                    builder3.OpenComponent<MudTh>(37);
                    builder3.AddComponentParameter(38, "Class", "icon-only-header");
                    builder3.CloseComponent();

                    builder3.OpenComponent<MudTh>(40);
                    builder3.AddComponentParameter(41, "Class", "icon-only-header");
                    builder3.CloseComponent();

                    if (!_isViewOwn)
                    {
                        builder3.OpenComponent<MudTh>(42);
                        builder3.AddComponentParameter(43, "Class", "icon-only-header");
                        builder3.CloseComponent();

                        builder3.OpenComponent<MudTh>(45);
                        builder3.AddComponentParameter(46, "Class", "icon-only-header");
                        builder3.CloseComponent();
                    }
                });
                // Runs once per contract in the current page; the row lambdas below capture
                // clientContract, so each button acts on its own row.
                builder2.AddComponentParameter(47, "RowTemplate", (RenderFragment<ViewContract.Response>)(clientContract => delegate (RenderTreeBuilder builder3)
                {
                    builder3.OpenComponent<MudTd>(48);
                    builder3.AddComponentParameter(49, "DataLabel", "Name");
                    builder3.AddComponentParameter(50, "Class", "mobile-remove-before-tag justify-center");
                    builder3.AddAttribute(51, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder builder4)
                    {
                        builder4.AddContent(52, clientContract.Filename);
                    });
                    builder3.CloseComponent();

                    builder3.OpenComponent<MudTd>(54);
                    builder3.AddComponentParameter(55, "DataLabel", "Date");
                    builder3.AddComponentParameter(56, "Class", "mobile-remove-before-tag justify-center");
                    builder3.AddAttribute(57, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder builder4)
                    {
                        // Uses the current culture's short date form; a contract without a date
                        // shows an empty cell instead of a default date.
                        builder4.AddContent(58, clientContract.DateOfContract.HasValue ? clientContract.DateOfContract.Value.ToShortDateString() : "");
                    });
                    builder3.CloseComponent();

                    builder3.OpenComponent<MudTd>(60);
                    builder3.AddComponentParameter(61, "DataLabel", "Non-standard");
                    builder3.AddComponentParameter(62, "Class", "mobile-remove-before-tag justify-center");
                    builder3.AddAttribute(63, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder builder4)
                    {
                        // Only non-standard contracts get the tooltip badge. Concatenating null
                        // details still yields just the prefix text, since C# string concatenation
                        // treats null as empty.
                        if (clientContract.NonStandardContract)
                        {
                            var tooltipText = "Non-standard contract: " + clientContract.NonStandardContractDetails;
                            builder4.OpenComponent<FATooltip>(64);
                            builder4.AddComponentParameter(65, "IconLetter", "N");
                            builder4.AddComponentParameter(66, "Colour", Color.Secondary);
                            builder4.AddComponentParameter(67, "TooltipText", tooltipText);
                            builder4.CloseComponent();
                        }
                    });
                    builder3.CloseComponent();

                    if (!_isViewOwn)
                    {
                        builder3.OpenComponent<MudTd>(68);
                        builder3.AddComponentParameter(69, "Class", "pa-1 mobile-remove-before-tag");
                        builder3.AddAttribute(70, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder builder4)
                        {
                            builder4.OpenComponent<FAButton>(71);
                            builder4.AddComponentParameter(72, "Color", Color.Default);
                            builder4.AddComponentParameter(73, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>");
                            // Opens the edit dialog with this row's response object as it was
                            // loaded.
                            builder4.AddComponentParameter(74, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenEditContractClientServiceDialog(clientContract)));
                            builder4.AddAttribute(75, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder builder5)
                            {
                                builder5.AddContent(76, "Edit");
                            });
                            builder4.CloseComponent();
                        });
                        builder3.CloseComponent();
                    }

                    builder3.OpenComponent<MudTd>(77);
                    builder3.AddComponentParameter(78, "Class", "pa-1 mobile-remove-before-tag");
                    builder3.AddAttribute(79, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder builder4)
                    {
                        builder4.OpenComponent<FAButton>(80);
                        builder4.AddComponentParameter(81, "Color", Color.Default);
                        builder4.AddComponentParameter(82, "StartIcon", "<rect fill=\"none\" height=\"24\" width=\"24\" x=\"0\" y=\"0\"/><path d=\"M12,2C6.48,2,2,6.48,2,12c0,5.52,4.48,10,10,10s10-4.48,10-10C22,6.48,17.52,2,12,2z M13.88,11.54l-4.96,4.96l-1.41-1.41 l4.96-4.96L10.34,8l5.65,0.01L16,13.66L13.88,11.54z\"/>");
                        // Opens a dialog listing the services linked to this contract, keyed by
                        // its Id.
                        builder4.AddComponentParameter(83, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenViewContractClientServiceDialog(clientContract)));
                        builder4.AddAttribute(84, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder builder5)
                        {
                            builder5.AddContent(85, "View");
                        });
                        builder4.CloseComponent();
                    });
                    builder3.CloseComponent();

                    builder3.OpenComponent<MudTd>(87);
                    builder3.AddComponentParameter(88, "Class", "pa-1 mobile-remove-before-tag");
                    builder3.AddAttribute(89, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder builder4)
                    {
                        builder4.OpenComponent<FAButton>(90);
                        builder4.AddComponentParameter(91, "Color", Color.Default);
                        builder4.AddComponentParameter(92, "StartIcon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M19,9h-4V3H9v6H5l7,7L19,9z\"/></g>");
                        // Downloads by the row's DocumentId, not its contract Id, together with
                        // ClientId.
                        builder4.AddComponentParameter(93, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DownloadFileAsync(clientContract.DocumentId)));
                        builder4.AddAttribute(94, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder builder5)
                        {
                            builder5.AddContent(95, "Download");
                        });
                        builder4.CloseComponent();
                    });
                    builder3.CloseComponent();

                    if (!_isViewOwn)
                    {
                        // A deletable contract gets an active remove button. Otherwise the cell
                        // holds a disabled copy inside an explanatory tooltip, so the column count
                        // stays the same either way.
                        if (clientContract.CanBeDeleted)
                        {
                            builder3.OpenComponent<MudTd>(96);
                            builder3.AddComponentParameter(97, "Class", "pa-1 mobile-remove-before-tag");
                            builder3.AddAttribute(98, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder builder4)
                            {
                                builder4.OpenComponent<FAButton>(99);
                                builder4.AddComponentParameter(100, "Class", "icon-only");
                                builder4.AddComponentParameter(101, "Color", Color.Error);
                                builder4.AddComponentParameter(102, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13H5v-2h14v2z\"/>");
                                // Passes the contract Id, which OpenAreYouSureDialog builds into
                                // the delete URI.
                                builder4.AddComponentParameter(103, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenAreYouSureDialog(clientContract.Id)));
                                builder4.AddAttribute(104, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder builder5)
                                {
                                    builder5.AddMarkupContent(105, "<span class=\"button-text\">Remove</span>");
                                });
                                builder4.CloseComponent();
                            });
                            builder3.CloseComponent();
                        }
                        else
                        {
                            builder3.OpenComponent<MudTd>(106);
                            builder3.AddComponentParameter(107, "Class", "pa-1 mobile-remove-before-tag");
                            builder3.AddAttribute(108, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder builder4)
                            {
                                builder4.OpenComponent<FATooltip>(109);
                                builder4.AddComponentParameter(110, "FullWidth", true);
                                builder4.AddComponentParameter(111, "ChildContent", DisabledDeleteButtonForContract());
                                builder4.AddComponentParameter(112, "TooltipText", "Cannot delete contract because it is linked to at least 1 scheme service.");
                                builder4.CloseComponent();
                            });
                            builder3.CloseComponent();
                        }
                    }
                }));
                // Stores the rendered table instance so ReloadTable and OnSearchAsync can ask it
                // to fetch again.
                builder2.AddComponentReferenceCapture(113, value => _table = (FAServerTable<ViewContract.Response>)value);
                builder2.CloseComponent();

                // The upload button is added only for users who are not limited to their own
                // records.
                if (!_isViewOwn)
                {
                    builder2.OpenComponent<MudPaper>(114);
                    builder2.AddComponentParameter(115, "Class", "d-flex justify-end flex-grow-1 gap-4 mt-4");
                    builder2.AddComponentParameter(116, "Elevation", 0);
                    builder2.AddAttribute(117, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder builder3)
                    {
                        builder3.OpenComponent<MudItem>(118);
                        builder3.AddComponentParameter(119, "xs", 12);
                        builder3.AddComponentParameter(120, "md", 3);
                        builder3.AddAttribute(121, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder builder4)
                        {
                            builder4.OpenComponent<FAButton>(122);
                            builder4.AddComponentParameter(123, "Class", "mt-4");
                            builder4.AddComponentParameter(124, "Color", Color.Success);
                            builder4.AddComponentParameter(125, "StartIcon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M5,10h4v6h6v-6h4l-7-7L5,10z\"/></g>");
                            builder4.AddComponentParameter(126, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenCreateContractDialog));
                            builder4.AddAttribute(127, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder builder5)
                            {
                                builder5.AddContent(128, "Upload Contract");
                            });
                            builder4.CloseComponent();
                        });
                        builder3.CloseComponent();
                    });
                    builder2.CloseComponent();
                }
            });
            builder.CloseComponent();
        }

        #region RenderFragments

        /// <summary>
        /// Matches the active remove button's look but is disabled. It is used as the tooltip's
        /// child content for contracts that cannot be deleted.
        /// </summary>
        public RenderFragment DisabledDeleteButtonForContract() => builder =>
        {
            builder.OpenComponent<FAButton>(0);
            builder.AddComponentParameter(1, "Disabled", true);
            builder.AddComponentParameter(2, "Class", "icon-only");
            builder.AddComponentParameter(3, "Color", Color.Error);
            builder.AddComponentParameter(4, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13H5v-2h14v2z\"/>");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder builder2)
            {
                builder2.AddMarkupContent(6, "<span class=\"button-text\">Remove</span>");
            }
            );
            builder.CloseComponent();
        };

        /// <summary>
        /// The confirmation dialog receives the delete URI and ReloadAllTablesAsync, so a confirmed
        /// delete refreshes both parent tables and this one.
        /// </summary>
        public RenderFragment DeleteDialogPopupContent(string uri) => builder =>
        {
            builder.OpenComponent<ConfirmationDeleteDialog.ConfirmationDeleteDialog>(0);
            builder.AddComponentParameter(1, "Uri", uri);
            builder.AddComponentParameter(2, "EventCallback", EventCallback.Factory.Create(this, ReloadAllTablesAsync));
            builder.CloseComponent();
        };

        /// <summary>
        /// The edit dialog gets the parent's ReloadContractsTable, not ReloadAllTablesAsync, so
        /// after an edit only what the parent does on that callback is refreshed.
        /// </summary>
        public RenderFragment EditContractDialogContent(ViewContract.Response contract) => builder =>
        {
            builder.OpenComponent<EditContractDialog>(0);
            builder.AddComponentParameter(1, "Contract", contract);
            builder.AddComponentParameter(2, "ClientId", ClientId);
            builder.AddComponentParameter(3, "ReloadContractsTable", EventCallback.Factory.Create(this, ReloadContractsTable));
            builder.CloseComponent();
        };

        /// <summary>
        /// The view dialog receives ReloadAllTablesAsync as its ReloadTable, so changes it reports
        /// refresh all three tables.
        /// </summary>
        public RenderFragment ViewContractClientServices(int contractId) => builder =>
        {
            builder.OpenComponent<ViewContractClientServicesDialog>(0);
            builder.AddComponentParameter(2, "ReloadTable", EventCallback.Factory.Create(this, ReloadAllTablesAsync));
            builder.AddComponentParameter(3, "ClientId", ClientId);
            builder.AddComponentParameter(4, "ContractId", contractId);
            builder.CloseComponent();
        };

        /// <summary>
        /// The create dialog gets ClientId and the parent's contracts reload callback.
        /// </summary>
        public RenderFragment CreateContractDialogContent() => builder =>
        {
            builder.OpenComponent<CreateContractDialog>(0);
            builder.AddComponentParameter(1, "ReloadContractsTable", EventCallback.Factory.Create(this, ReloadContractsTable));
            builder.AddComponentParameter(2, "ClientId", ClientId);
            builder.CloseComponent();
        };

        #endregion

        #region Methods

        /// <summary>
        /// Builds the list URL from the table state, e.g. ClientId 7, page 0, page size 10,
        /// ascending sort on the name column gives
        /// "api/Contract/ViewAllByClient/V1?clientId=7&amp;page=0&amp;pageSize=10&amp;sortDirection=Ascending&amp;sortLabel=documentid_field".
        /// The response's total count and contracts become the table's page.
        /// </summary>
        private async Task<TableData<ViewContract.Response>> ServerReloadAsync(TableState state)
        {
            _showTableLoading = true;

            var url = $"api/Contract/ViewAllByClient/V1?clientId={ClientId}&page={state.Page}&pageSize={state.PageSize}&sortDirection={state.SortDirection}&sortLabel={state.SortLabel}";
            // The term is URL-escaped so characters such as "&" in "a&b" become "a%26b" and cannot
            // split the query string.
            if (!String.IsNullOrEmpty(_searchTerm))
            {
                url += $"&searchTerm={Uri.EscapeDataString(_searchTerm)}";
            }
            var result = await _authClient.GetFromJsonAsync<ViewAllContractsByClient.Response>(url);

            StateHasChanged();
            _showTableLoading = false;

            // A null result becomes an empty page with zero total items, so the table shows no
            // rows instead of failing on a null dereference.
            return result == null ? new TableData<ViewContract.Response>() { TotalItems = 0, Items = Enumerable.Empty<ViewContract.Response>() } : new TableData<ViewContract.Response>() { TotalItems = result.TotalCount, Items = result.Contracts };
        }

        /// <summary>
        /// The term is stored before reloading because ServerReloadAsync reads the field rather
        /// than taking it as an argument.
        /// </summary>
        private async Task OnSearchAsync(string value)
        {
            _searchTerm = value;

            await ReloadTable();
        }

        /// <summary>
        /// Refreshes the parent's contracts view, then its services view, then this table, each
        /// awaited in turn.
        /// </summary>
        private async Task ReloadAllTablesAsync()
        {
            await ReloadContractsTable.InvokeAsync();
            await ReloadServicesTable.InvokeAsync();
            await ReloadTable();
        }

        /// <summary>
        /// Asks the captured table to fetch again through ServerReloadAsync. The returned task is
        /// already complete, so callers don't wait for any fetch this starts.
        /// </summary>
        public Task ReloadTable()
        {
            _table.Reload();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The dialog content carries the create form; Show returns at once, and refreshing after
        /// upload is left to the callback passed into the form.
        /// </summary>
        private Task OpenCreateContractDialog()
        {
            var parameters = new DialogParameters
            {
                ["DialogContent"] = CreateContractDialogContent()
            };

            _dialogService.Show<FADialog>("Upload contract", parameters);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Holds the most recently downloaded file; only DownloadFileAsync sets or reads it.
        /// </summary>
        private BlobFile _blobFile;
        /// <summary>
        /// Fetches the document as JSON, then hands its name, MIME type and data to the browser
        /// function BlazorDownloadFile. A non-success status does nothing and shows no message.
        /// </summary>
        private async Task DownloadFileAsync(int documentId)
        {
            var response = await _authClient.GetAsync($"api/Document/Download/V1?documentid={documentId}&clientid={ClientId}");

            if (response.IsSuccessStatusCode)
            {
                _blobFile = await response.Content.ReadFromJsonAsync<BlobFile>();
                
                // Keeps only the text after the last backslash, e.g. "contracts\\2\\deal.pdf"
                // becomes "deal.pdf"; a name without a backslash is kept whole.
                var name = _blobFile.Name.Split("\\").Last();
                await _jS.InvokeVoidAsync(
                    "BlazorDownloadFile",
                    name,
                    _blobFile.Mime,
                    _blobFile.Data);
            }
        }

        /// <summary>
        /// Only builds and shows the confirmation dialog; the delete request itself is sent by that
        /// dialog using the URI with the contract and client ids.
        /// </summary>
        private Task OpenAreYouSureDialog(int contractId)
        {
            var parameters = new DialogParameters
            {
                ["DialogContent"] = DeleteDialogPopupContent($"api/Contract/Delete/V1?contractId={contractId}&clientId={ClientId}")
            };

            _dialogService.Show<FADialog>("Are you sure?", parameters);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The dialog is titled with the contract's filename and lists the services linked to its
        /// Id.
        /// </summary>
        private Task OpenViewContractClientServiceDialog(ViewContract.Response clientContract)
        {
            var parameters = new DialogParameters
            {
                ["DialogContent"] = ViewContractClientServices(clientContract.Id)
            };

            _dialogService.Show<FADialog>(clientContract.Filename, parameters);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Titled with the contract's filename; the row's response object is passed as-is, so the
        /// dialog starts from the values currently shown in the table.
        /// </summary>
        private Task OpenEditContractClientServiceDialog(ViewContract.Response clientContract)
        {
            var parameters = new DialogParameters
            {
                ["DialogContent"] = EditContractDialogContent(clientContract)
            };

            _dialogService.Show<FADialog>(clientContract.Filename, parameters);
            return Task.CompletedTask;
        }

        #endregion
    }
}
