/*
 * Shows one client service's details inside a MudBlazor dialog, with edit, delete and
 * contract-download actions. OnInitializedAsync fetches the view model through the injected
 * AuthClient, and BuildRenderTree shows a Loading component until that model arrives. Edit opens
 * an FADialog hosting EditClientServiceDialog, whose update callback re-fetches the model and
 * notifies the parent's service list. Delete opens a confirmation dialog with the delete URI, and
 * its callback refreshes both parent lists and closes this dialog. Clicking the contract fetches
 * the document as JSON and hands its name, MIME type and data to a JavaScript download function.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Edit;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.View.Model;
using PELDERIX.ClientServices.Web.Client.Components.ConfirmationDeleteDialog;
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Components;
using PELDERIX.Azure.Storage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System.Linq;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices
{
    [Authorize(Policy = "IsEnabled")]
    public class ClientServiceDetails : ComponentBase
    {
        #region Injects

        /// <summary>
        /// Sends every request this component makes: the view fetch, the reload and the document
        /// download.
        /// </summary>
        [Inject] private AuthClient _authClient { get; set; } = null!;
        [Inject] private IDialogService _dialogService { get; set; } = null!;
        /// <summary>
        /// Read only once, during initialization, to decide whether the edit and delete buttons
        /// appear.
        /// </summary>
        [Inject] private ICurrentUserService _currentUser { get; set; } = null!;
        /// <summary>
        /// Used only to call the page-level JavaScript function that turns the downloaded bytes
        /// into a browser download.
        /// </summary>
        [Inject] private IJSRuntime _jS { get; set; } = null!;

        #endregion

        #region Parameters

        /// <summary>
        /// Used in the view, reload, delete and download requests, and passed on to the edit
        /// dialog.
        /// </summary>
        [Parameter] public int ClientId { get; set; }
        /// <summary>
        /// Used with ClientId to pick the service in the view, reload and delete URIs, and passed
        /// to the edit dialog.
        /// </summary>
        [Parameter] public int ClientServiceId { get; set; }
        [Parameter] public EventCallback RefreshTable { get; set; }
        /// <summary>
        /// Invoked after an edit reloads the model and after the delete confirmation's callback, so
        /// the parent's service list reflects the change.
        /// </summary>
        [Parameter] public EventCallback UpdateClientServicesList { get; set; }
        /// <summary>
        /// Handed to the edit dialog as its contracts callback and invoked after the delete
        /// confirmation's callback.
        /// </summary>
        [Parameter] public EventCallback UpdateContractsList { get; set; }

        #endregion

        #region Cascading parameters

        /// <summary>
        /// Supplied by the MudBlazor dialog that hosts this component; closed once the delete flow
        /// has notified the parent.
        /// </summary>
        [CascadingParameter] private MudDialogInstance _mudDialog { get; set; } = null!;

        #endregion

        #region Fields

        /// <summary>
        /// Stays null until the first fetch finishes, which is what switches rendering from Loading
        /// to the detail grid; it is replaced on each reload.
        /// </summary>
        private ViewClientService.Response _model;
        /// <summary>
        /// Holds the most recently downloaded document; it is overwritten on each successful
        /// download.
        /// </summary>
        private BlobFile _blobFile;
        /// <summary>
        /// When true, the whole Edit/Delete button row is left out of the render tree.
        /// </summary>
        private bool _isViewOwn { get; set; }

        #endregion

        #region Lifescycle methods

        /// <summary>
        /// Runs once per component instance, so later parameter changes do not trigger a new fetch;
        /// Blazor re-renders after the await completes, and that render shows the loaded model.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Set before the awaited request, so the value is already in place for every render
            // that shows the model.
            _isViewOwn = _currentUser.IsViewOwn();

            // GetFromJsonAsync throws HttpRequestException on a non-success status, so a failed
            // fetch propagates instead of leaving an empty model.
            _model = await _authClient.GetFromJsonAsync<ViewClientService.Response>(
                $"api/ClientService/View/V1?clientid={ClientId}&clientserviceid={ClientServiceId}");
        }

        #endregion

        #region Nested component Methods

        /// <summary>
        /// Show returns at once and the dialog's result is not awaited; changes come back only
        /// through the callbacks wired in EditClientServiceDialogContent.
        /// </summary>
        private Task OpenEditClientServiceDialog()
        {
            var parameters = new DialogParameters
            {
                [nameof(FADialog.DialogContent)] = EditClientServiceDialogContent()
            };

            _dialogService.Show<FADialog>("Update service", parameters);

            return Task.CompletedTask;
        }
        /// <summary>
        /// Sequence numbers 0 to 4 are fixed constants, as the render tree diff requires, and are
        /// scoped to this fragment, not to BuildRenderTree.
        /// </summary>
        public RenderFragment EditClientServiceDialogContent() => builder =>
        {
            builder.OpenComponent<EditClientServiceDialog>(0);

            // An update made in the edit dialog calls ReloadComponentAsync, which re-fetches this
            // view and then notifies the parent's service list.
            builder.AddComponentParameter(1, nameof(EditClientServiceDialog.ClientServiceUpdatedAsync),
                EventCallback.Factory.Create(this, ReloadComponentAsync));
            // Passes the parent's contracts callback on to the edit dialog, so contract changes
            // there reach the parent directly.
            builder.AddComponentParameter(2, nameof(EditClientServiceDialog.ContractsUpdatedAsync),
                EventCallback.Factory.Create(this, UpdateContractsList));
            builder.AddComponentParameter(3, nameof(EditClientServiceDialog.ClientId), ClientId);
            builder.AddComponentParameter(4, nameof(EditClientServiceDialog.ClientServiceId), ClientServiceId);

            builder.CloseComponent();
        };

        /// <summary>
        /// Uses the same URI as initialization; StateHasChanged re-renders this view with the fresh
        /// model before the parent's list refresh is awaited.
        /// </summary>
        private async Task ReloadComponentAsync()
        {
            _model = await _authClient.GetFromJsonAsync<ViewClientService.Response>(
                $"api/ClientService/View/V1?clientid={ClientId}&clientserviceid={ClientServiceId}");

            StateHasChanged();
            await UpdateClientServicesList.InvokeAsync();
        }
        /// <summary>
        /// Runs as the confirmation dialog's callback; the order is re-render, notify the service
        /// list, notify the contracts list, and only then close this dialog.
        /// </summary>
        private async Task CloseAndRefreshListsAsync()
        {
            StateHasChanged();

            await UpdateClientServicesList.InvokeAsync();
            await UpdateContractsList.InvokeAsync();
            _mudDialog.Close();
        }

        /// <summary>
        /// Only builds the delete URI and hands it to the confirmation dialog; this component never
        /// sends the delete request itself.
        /// </summary>
        private Task OpenAreYouSureFormDialog()
        {
            DialogParameters parameters = new()
            {
                [nameof(FADialog.DialogContent)] = DeleteDialogPopupContent($"api/ClientService/Delete/V1?clientid={ClientId}&clientserviceid={ClientServiceId}")
            };

            _dialogService.Show<FADialog>("Are you sure?", parameters);

            return Task.CompletedTask;
        }
        /// <summary>
        /// Parameters are set by string name, so "Uri" and "EventCallback" must match
        /// ConfirmationDeleteDialog's parameter names; a mismatch only shows up at runtime, when
        /// Blazor cannot find the parameter.
        /// </summary>
        public RenderFragment DeleteDialogPopupContent(string uri) => builder =>
        {
            builder.OpenComponent<ConfirmationDeleteDialog.ConfirmationDeleteDialog>(0);
            builder.AddComponentParameter(1, "Uri", uri);
            builder.AddComponentParameter(2, "EventCallback",
                    EventCallback.Factory.Create(this, CloseAndRefreshListsAsync));
            builder.CloseComponent();
        };
        #endregion

        #region Async Methods

        /// <summary>
        /// Reachable only from the contract row, which is rendered only once _model is non-null, so
        /// _model.Contract is already loaded here; a non-success response ends the method without
        /// any message.
        /// </summary>
        public async Task DownloadContentAsync()
        {
            var response = await _authClient.GetAsync(
                $"api/Document/Download/V1?documentid={_model.Contract.DocumentId}&clientid={ClientId}"
            );

            if (response.IsSuccessStatusCode)
            {
                // Deserializes the response body into a BlobFile, whose Name, Mime and Data feed
                // the JavaScript call below.
                _blobFile = await response.Content.ReadFromJsonAsync<BlobFile>();

                // Keeps the last backslash-separated segment, so "folder\\sub\\contract.pdf"
                // becomes "contract.pdf"; a name with no backslash passes through unchanged.
                var fileName = _blobFile.Name.Split("\\").Last();

                // BlazorDownloadFile must exist as a global JavaScript function; it receives the
                // file name, the MIME type and the file data in that order.
                await _jS.InvokeVoidAsync(
                        "BlazorDownloadFile",
                            fileName,
                            _blobFile.Mime,
                            _blobFile.Data
                        );
            }
        }

        #endregion

        #region Blazor Markup

        /// <summary>
        /// Written as a hand-built render tree, so every sequence number from 0 to 141 is a unique
        /// constant; numbers must stay stable across renders for diffing to match elements
        /// correctly.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (_model != null)
            {
                __builder.OpenComponent<MudGrid>(0);
                __builder.AddAttribute(1, "ChildContent", (RenderFragment)(grid =>
                {
                    // The other-service block appears only when ServiceOtherName has text, and it
                    // spans the full width at both the xs and md breakpoints.
                    if (!string.IsNullOrEmpty(_model.ServiceOtherName))
                    {
                        grid.OpenComponent<MudItem>(2);
                        grid.AddComponentParameter(3, "xs", 12);
                        grid.AddComponentParameter(4, "md", 12);
                        grid.AddAttribute(5, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudText>(6);
                            item.AddComponentParameter(7, "Typo", Typo.h6);
                            item.AddAttribute(8, "ChildContent", (RenderFragment)(text => text.AddContent(9, "Other service details:")));
                            item.CloseComponent();

                            item.OpenComponent<MudText>(10);
                            item.AddComponentParameter(11, "Typo", Typo.body1);
                            item.AddAttribute(12, "ChildContent", (RenderFragment)(text => text.AddContent(13, _model.ServiceOtherName)));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }

                    // Left column: full width on small screens and half width from md up; it holds
                    // the start date, the contact list and the DP role.
                    grid.OpenComponent<MudItem>(14);
                    grid.AddComponentParameter(15, "xs", 12);
                    grid.AddComponentParameter(16, "md", 6);
                    grid.AddAttribute(17, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudText>(18);
                        item.AddComponentParameter(19, "Typo", Typo.h6);
                        item.AddAttribute(20, "ChildContent", (RenderFragment)(text => text.AddContent(21, "Start date:")));
                        item.CloseComponent();

                        item.OpenComponent<MudText>(22);
                        item.AddComponentParameter(23, "Typo", Typo.body1);
                        // ToLongDateString formats with the current culture, so the wording
                        // depends on the user's locale.
                        item.AddAttribute(24, "ChildContent", (RenderFragment)(text => text.AddContent(25, _model.StartDate.ToLongDateString())));
                        item.CloseComponent();

                        item.OpenComponent<MudText>(26);
                        item.AddComponentParameter(27, "Typo", Typo.h6);
                        item.AddComponentParameter(28, "Class", "pt-2");
                        item.AddAttribute(29, "ChildContent", (RenderFragment)(text => text.AddContent(30, "Contact list:")));
                        item.CloseComponent();

                        item.OpenComponent<MudText>(31);
                        item.AddComponentParameter(32, "Typo", Typo.body1);
                        item.AddAttribute(33, "ChildContent", (RenderFragment)(text =>
                        {
                            text.OpenComponent<MudPaper>(34);
                            text.AddComponentParameter(35, "Class", "d-flex justify-start flex-grow-1 align-center gap-2");
                            text.AddComponentParameter(36, "Elevation", 0);
                            text.AddAttribute(37, "ChildContent", (RenderFragment)(row =>
                            {
                                row.OpenComponent<MudPaper>(38);
                                row.AddComponentParameter(39, "Class", "d-flex");
                                row.AddComponentParameter(40, "Elevation", 0);
                                row.AddAttribute(41, "ChildContent", (RenderFragment)(cell =>
                                {
                                    // EmailToIcon receives only the contact list's Id and works
                                    // out its own behaviour from it.
                                    cell.OpenComponent<EmailToIcon>(42);
                                    cell.AddComponentParameter(43, "Color", Color.Primary);
                                    cell.AddComponentParameter(44, "HoverColor", Color.Secondary);
                                    cell.AddComponentParameter(45, "Size", Size.Medium);
                                    cell.AddComponentParameter(46, "Class", "mt-1");
                                    // Assumes ContactList is populated whenever the model is; the
                                    // same holds for DPRole and Contract below.
                                    cell.AddComponentParameter(47, "ContactListId", _model.ContactList.Id);
                                    cell.CloseComponent();
                                }));
                                row.CloseComponent();

                                row.OpenComponent<MudPaper>(48);
                                row.AddComponentParameter(49, "Class", "d-flex");
                                row.AddComponentParameter(50, "Elevation", 0);
                                row.AddAttribute(51, "ChildContent", (RenderFragment)(cell => cell.AddContent(52, _model.ContactList.Name)));
                                row.CloseComponent();
                            }));
                            text.CloseComponent();
                        }));
                        item.CloseComponent();

                        item.OpenComponent<MudText>(53);
                        item.AddComponentParameter(54, "Typo", Typo.h6);
                        item.AddComponentParameter(55, "Class", "pt-2");
                        item.AddAttribute(56, "ChildContent", (RenderFragment)(text => text.AddContent(57, "DP role:")));
                        item.CloseComponent();

                        item.OpenComponent<MudText>(58);
                        item.AddComponentParameter(59, "Typo", Typo.body1);
                        item.AddAttribute(60, "ChildContent", (RenderFragment)(text => text.AddContent(61, _model.DPRole.Name)));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    // Right column, the same width as the left one: end date and contract
                    // download.
                    grid.OpenComponent<MudItem>(62);
                    grid.AddComponentParameter(63, "xs", 12);
                    grid.AddComponentParameter(64, "md", 6);
                    grid.AddAttribute(65, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudText>(66);
                        item.AddComponentParameter(67, "Typo", Typo.h6);
                        item.AddAttribute(68, "ChildContent", (RenderFragment)(text => text.AddContent(69, "End date:")));
                        item.CloseComponent();

                        item.OpenComponent<MudText>(70);
                        item.AddComponentParameter(71, "Typo", Typo.body1);
                        // A null EndDate is shown as "Ongoing" rather than as a date.
                        item.AddAttribute(72, "ChildContent", (RenderFragment)(text =>
                            text.AddContent(73, _model.EndDate.HasValue ? _model.EndDate.Value.ToLongDateString() : "Ongoing")));
                        item.CloseComponent();

                        item.OpenComponent<MudText>(74);
                        item.AddComponentParameter(75, "Typo", Typo.h6);
                        item.AddComponentParameter(76, "Class", "pt-2");
                        item.AddAttribute(77, "ChildContent", (RenderFragment)(text => text.AddContent(78, "Contract:")));
                        item.CloseComponent();

                        item.OpenComponent<MudText>(79);
                        item.AddComponentParameter(80, "Typo", Typo.body1);
                        item.AddAttribute(81, "ChildContent", (RenderFragment)(text =>
                        {
                            text.OpenComponent<MudPaper>(82);
                            text.AddComponentParameter(83, "Class", "d-flex justify-start flex-grow-1 align-center gap-2");
                            text.AddComponentParameter(84, "Elevation", 0);
                            // The click handler sits on the outer paper, so clicking either the
                            // icon or the filename starts DownloadContentAsync; the MouseEventArgs
                            // is ignored.
                            text.AddComponentParameter(85, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadContentAsync));
                            text.AddAttribute(86, "ChildContent", (RenderFragment)(row =>
                            {
                                row.OpenComponent<MudPaper>(87);
                                row.AddComponentParameter(88, "Class", "d-flex");
                                row.AddComponentParameter(89, "Elevation", 0);
                                row.AddAttribute(90, "ChildContent", (RenderFragment)(cell =>
                                {
                                    cell.OpenComponent<FAIcon>(91);
                                    cell.AddComponentParameter(92, "Color", Color.Primary);
                                    cell.AddComponentParameter(93, "Icon",
                                        "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M19,9h-4V3H9v6H5l7,7L19,9z\"/></g>");
                                    cell.AddComponentParameter(94, "Title", "Download");
                                    cell.AddComponentParameter(95, "Class", "mt-1");
                                    cell.AddComponentParameter(96, "Style", "cursor: pointer;");
                                    cell.AddComponentParameter(97, "HoverColor", Color.Secondary);
                                    cell.CloseComponent();
                                }));
                                row.CloseComponent();

                                row.OpenComponent<MudPaper>(98);
                                row.AddComponentParameter(99, "Class", "d-flex");
                                row.AddComponentParameter(100, "Elevation", 0);
                                row.AddAttribute(101, "ChildContent", (RenderFragment)(cell => cell.AddContent(102, _model.Contract.Filename)));
                                row.CloseComponent();
                            }));
                            text.CloseComponent();
                        }));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    // View-own users get neither the Edit nor the Delete button.
                    if (!_isViewOwn)
                    {
                        grid.OpenComponent<MudItem>(103);
                        grid.AddComponentParameter(104, "xs", 12);
                        grid.AddComponentParameter(105, "md", 12);
                        grid.AddAttribute(106, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudGrid>(107);
                            item.AddComponentParameter(108, "Class", "justify-end");
                            item.AddAttribute(109, "ChildContent", (RenderFragment)(buttons =>
                            {
                                buttons.OpenComponent<MudItem>(110);
                                buttons.AddComponentParameter(111, "xs", 6);
                                buttons.AddComponentParameter(112, "sm", 3);
                                buttons.AddAttribute(113, "ChildContent", (RenderFragment)(cell =>
                                {
                                    cell.OpenComponent<FAButton>(114);
                                    cell.AddComponentParameter(115, "Color", Color.Default);
                                    cell.AddComponentParameter(116, "StartIcon", Icons.Material.Filled.Edit);
                                    // The lambda drops the MouseEventArgs so the parameterless
                                    // dialog opener can serve as the click handler.
                                    cell.AddComponentParameter(117, "OnClick",
                                        EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenEditClientServiceDialog()));
                                    cell.AddAttribute(118, "ChildContent", (RenderFragment)(label => label.AddContent(119, "Edit")));
                                    cell.CloseComponent();
                                }));
                                buttons.CloseComponent();

                                buttons.OpenComponent<MudItem>(120);
                                buttons.AddComponentParameter(121, "xs", 6);
                                buttons.AddComponentParameter(122, "sm", 3);
                                buttons.AddAttribute(123, "ChildContent", (RenderFragment)(cell =>
                                {
                                    // A service with fixed-fee data gets a disabled Delete button
                                    // wrapped in a tooltip explaining why; otherwise Delete opens
                                    // the confirmation dialog.
                                    if (_model.HasFixedFeeData)
                                    {
                                        cell.OpenComponent<FATooltip>(124);
                                        cell.AddComponentParameter(125, "FullWidth", true);
                                        cell.AddComponentParameter(126, "TooltipText",
                                            "This client service cannot be deleted because it has fixed fees associated with it.");
                                        cell.AddAttribute(127, "ChildContent", (RenderFragment)(tooltip =>
                                        {
                                            tooltip.OpenComponent<FAButton>(128);
                                            tooltip.AddComponentParameter(129, "Disabled", true);
                                            tooltip.AddComponentParameter(130, "Class", "icon-only");
                                            tooltip.AddComponentParameter(131, "Color", Color.Error);
                                            tooltip.AddComponentParameter(132, "StartIcon", Icons.Material.Filled.Delete);
                                            tooltip.AddAttribute(133, "ChildContent", (RenderFragment)(label =>
                                                label.AddMarkupContent(134, "<span class=\"button-text\">Delete</span>")));
                                            tooltip.CloseComponent();
                                        }));
                                        cell.CloseComponent();
                                    }
                                    else
                                    {
                                        cell.OpenComponent<FAButton>(135);
                                        cell.AddComponentParameter(136, "Color", Color.Error);
                                        cell.AddComponentParameter(137, "StartIcon", Icons.Material.Filled.Delete);
                                        cell.AddComponentParameter(138, "OnClick",
                                            EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenAreYouSureFormDialog()));
                                        cell.AddAttribute(139, "ChildContent", (RenderFragment)(label => label.AddContent(140, "Delete")));
                                        cell.CloseComponent();
                                    }
                                }));
                                buttons.CloseComponent();
                            }));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }
                }));
                __builder.CloseComponent();
            }
            else
            {
                // Shown while _model is null, before the initial fetch completes; its sequence
                // number 141 is kept distinct from every one used in the grid branch.
                __builder.OpenComponent<Loading>(141);
                __builder.CloseComponent();
            }

        }
        #endregion

    }

}
