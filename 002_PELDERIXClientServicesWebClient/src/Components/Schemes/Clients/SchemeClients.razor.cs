/*
 * Shows a card listing the clients assigned to one scheme in a server-paged table, with a View
 * button per row that opens that client's page and, unless IsViewOwn on the current user service
 * returns true, an Add button that opens a dialog. The table calls ServerReloadAsync for each page
 * it needs, and that method stores the client ids of the loaded page in _schemeClientIds.
 * ViewAddSchemeToClient hands the scheme id, those ids and a ReloadTable callback to the dialog so
 * it can refresh the table. The table reference is captured while rendering, so ReloadTable only
 * works after the first render.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.Clients
{
    [Authorize(Policy = "IsEnabled")]

    public class SchemeClients :ComponentBase
    {

        /* Injects */
        [Inject]
        private AuthClient _authClient { get; set; }

        [Inject]
        private IDialogService _dialogService { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; } = null!;

        [Inject]
        private ICurrentUserService _currentUser { get; set; }

        [Parameter]
        public int SchemeId { get; set; }

        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree and null until the first render, so
        /// calling ReloadTable earlier throws a NullReferenceException.
        /// </summary>
        private FAServerTable<ViewClientScheme.Response> _table;
        /// <summary>
        /// Starts true so the first render shows the table loading; passed to the table's Loading
        /// parameter on every render.
        /// </summary>
        bool _showTableLoading = true;

        /// <summary>
        /// Holds only the ids on the most recently loaded page, because the request is paged. It
        /// stays null until a load succeeds, and a failed load leaves the previous ids in place.
        /// </summary>
        private List<int> _schemeClientIds;

        /// <summary>
        /// Read once at initialization, so the Add controls keep whatever visibility they had on
        /// first render.
        /// </summary>
        private bool _isViewOwn;

        protected override void OnInitialized()
        {
            _isViewOwn = _currentUser.IsViewOwn();
        }

        /// <summary>
        /// The table supplies the page index and size, so page 2 with pageSize 10 requests
        /// ...schemeId=5&amp;page=2&amp;pageSize=10 for SchemeId 5.
        /// </summary>
        private async Task<TableData<ViewClientScheme.Response>> ServerReloadAsync(TableState state)
        {
            // Set before the request so that any render during the fetch passes Loading as true.
            _showTableLoading = true;

            string url = $"api/ClientScheme/ViewAll/ByScheme/V1?" +
                $"schemeId={SchemeId}&" +
                $"page={state.Page}&pageSize={state.PageSize}";

            // If this call throws, the exception propagates and _showTableLoading stays true.
            ViewAllClientSchemes.Response? response = await _authClient.GetFromJsonAsync<ViewAllClientSchemes.Response>(url, false);

            if (response != null)
            {
                // Recorded so the Add dialog receives the ids of clients already shown for this
                // scheme.
                _schemeClientIds = response.ClientSchemes.Select(x => x.ClientId).ToList();

                _showTableLoading = false;

                // TotalItems uses the server's full count for the pager, while OrderBy sorts only
                // the rows of this page. For example, a page holding Zed and Amy shows Amy first,
                // but names on later pages are not merged into this order.
                return new TableData<ViewClientScheme.Response>() { TotalItems = response.TotalCount, Items = response.ClientSchemes.OrderBy(x => x.ClientName) };
            }

            _showTableLoading = false;
            // A null response gives an empty table with a total of zero rather than an error.
            return new TableData<ViewClientScheme.Response>() { TotalItems = 0, Items = Enumerable.Empty<ViewClientScheme.Response>() };
        }

        /// <summary>
        /// Passed to the dialog as its reload callback. It returns a completed task right after
        /// calling Reload and does not wait for the new data.
        /// </summary>
        public Task ReloadTable()
        {
            _table.Reload();
            return Task.CompletedTask;
        }

        private void NavigateTo(int clientId)
        {
            _navigationManager.NavigateTo($"/Clients/{clientId}");
        }

        private Task OpenAddSchemeToClientDialog()
        {
            // The fragment reads SchemeId and _schemeClientIds when the dialog renders it, not
            // when this dictionary is built.
            var parameters = new DialogParameters() {
                ["DialogContent"] = ViewAddSchemeToClient()
            };

            // Show returns without waiting for the dialog to close. Any refresh afterwards depends
            // on the dialog invoking the ReloadTable callback.
            var dialog = _dialogService.Show<FADialog>("Add to scheme", parameters);

            return Task.CompletedTask;
        }

        /// <summary>
        /// The sequence numbers are fixed literals that Blazor uses to diff renders, so each must
        /// stay unique and stable within its builder.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FACard>(0);
            builder.AddComponentParameter(1, "Title", "Clients");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<MudCardContent>(3);
                cardBuilder.AddAttribute(4, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<MudText>(5);
                    contentBuilder.AddComponentParameter(6, "Typo", Typo.body1);
                    contentBuilder.AddComponentParameter(7, "Class", "pb-6");
                    contentBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddContent(9, "This scheme is assigned to the following Clients:");
                    }));
                    contentBuilder.CloseComponent();

                    contentBuilder.OpenComponent<FAServerTable<ViewClientScheme.Response>>(11);
                    contentBuilder.AddComponentParameter(12, "Loading", _showTableLoading);
                    contentBuilder.AddComponentParameter(13, "LoadingProgressColor", Color.Transparent);
                    contentBuilder.AddComponentParameter(14, "Class", "mb-4");
                    // The table calls this delegate whenever it needs data, which is the only
                    // place rows are loaded.
                    contentBuilder.AddComponentParameter(15, "ServerData", new Func<TableState, Task<TableData<ViewClientScheme.Response>>>(ServerReloadAsync));
                    contentBuilder.AddComponentParameter(16, "HeaderContent", (RenderFragment)(headerBuilder =>
                    {
                        headerBuilder.OpenComponent<MudTh>(17);
                        headerBuilder.AddAttribute(18, "ChildContent", (RenderFragment)(thBuilder =>
                        {
                            thBuilder.AddContent(19, "Name");
                        }));
                        headerBuilder.CloseComponent();
                        headerBuilder.OpenComponent<MudTh>(21);
                        headerBuilder.AddComponentParameter(22, "Class", "button-column");
                        headerBuilder.CloseComponent();
                    }));
                    // Runs once per item, and each View button's lambda captures that row's own
                    // clientscheme.
                    contentBuilder.AddComponentParameter(23, "RowTemplate", (RenderFragment<ViewClientScheme.Response>)(clientscheme => rowBuilder =>
                    {
                        rowBuilder.OpenComponent<MudTd>(24);
                        rowBuilder.AddComponentParameter(25, "DataLabel", "Name");
                        rowBuilder.AddComponentParameter(26, "Class", "mobile-remove-before-tag justify-center");
                        rowBuilder.AddAttribute(27, "ChildContent", (RenderFragment)(tdBuilder =>
                        {
                            tdBuilder.AddContent(28, clientscheme.ClientName);
                        }));
                        rowBuilder.CloseComponent();
                        rowBuilder.OpenComponent<MudTd>(30);
                        rowBuilder.AddComponentParameter(31, "Class", "pa-1 mobile-remove-before-tag");
                        rowBuilder.AddAttribute(32, "ChildContent", (RenderFragment)(tdBuilder =>
                        {
                            tdBuilder.OpenComponent<FAButton>(33);
                            tdBuilder.AddComponentParameter(34, "Color", Color.Default);
                            tdBuilder.AddComponentParameter(35, "StartIcon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><rect height=\"2\" width=\"9\" x=\"13\" y=\"7\"/><rect height=\"2\" width=\"9\" x=\"13\" y=\"15\"/><rect height=\"2\" width=\"6\" x=\"16\" y=\"11\"/><polygon points=\"13,12 8,7 8,11 2,11 2,13 8,13 8,17\"/></g></g>");
                            // Navigates by ClientId rather than by name, so two rows with the same
                            // name still open different clients.
                            tdBuilder.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateTo(clientscheme.ClientId)));
                            tdBuilder.AddAttribute(37, "ChildContent", (RenderFragment)(buttonBuilder =>
                            {
                                buttonBuilder.AddContent(38, "View");
                            }));
                            tdBuilder.CloseComponent();
                        }));
                        rowBuilder.CloseComponent();
                    }));
                    // Runs on every render and refreshes _table with the current component
                    // instance.
                    contentBuilder.AddComponentReferenceCapture(39, reference => _table = (FAServerTable<ViewClientScheme.Response>)reference);
                    contentBuilder.CloseComponent();

                    // The Add controls are left out of the tree entirely, not just hidden, when
                    // _isViewOwn is true.
                    if (!_isViewOwn)
                    {
                        contentBuilder.OpenComponent<MudPaper>(40);
                        contentBuilder.AddComponentParameter(41, "Class", "d-flex justify-end flex-grow-1 gap-4 mt-4");
                        contentBuilder.AddComponentParameter(42, "Elevation", 0);
                        contentBuilder.AddAttribute(43, "ChildContent", (RenderFragment)(paperBuilder =>
                        {
                            paperBuilder.OpenComponent<MudItem>(44);
                            paperBuilder.AddComponentParameter(45, "xs", 12);
                            paperBuilder.AddComponentParameter(46, "md", 3);
                            paperBuilder.AddAttribute(47, "ChildContent", (RenderFragment)(itemBuilder =>
                            {
                                itemBuilder.OpenComponent<FAButton>(48);
                                itemBuilder.AddComponentParameter(49, "Color", Color.Success);
                                itemBuilder.AddComponentParameter(50, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
                                // Clicking Add creates a new dialog each time, so repeated clicks
                                // open separate dialogs.
                                itemBuilder.AddComponentParameter(51, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenAddSchemeToClientDialog));
                                itemBuilder.AddAttribute(52, "ChildContent", (RenderFragment)(buttonBuilder =>
                                {
                                    buttonBuilder.AddContent(53, "Add");
                                }));
                                itemBuilder.CloseComponent();
                            }));
                            paperBuilder.CloseComponent();
                        }));
                        contentBuilder.CloseComponent();
                    }
                }));
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Called each time the dialog is opened, so every dialog gets the values current at that
        /// moment.
        /// </summary>
        public RenderFragment ViewAddSchemeToClient() => builder =>
        {
            builder.OpenComponent<AddSchemeToClientDialog>(54);
            builder.AddComponentParameter(55, "SchemeId", SchemeId);
            // Passes the list reference itself, so a later page load that assigns a new list is
            // not seen by an already open dialog.
            builder.AddComponentParameter(56, "SchemeClientIds", _schemeClientIds);
            // Lets the dialog trigger a table reload in this component after it assigns clients.
            builder.AddComponentParameter(57, "ReloadTable", EventCallback.Factory.Create(this, () => ReloadTable()));
            builder.CloseComponent();
        };
    }
}
