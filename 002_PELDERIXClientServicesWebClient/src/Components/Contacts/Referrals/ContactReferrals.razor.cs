/*
 * Shows a card listing the clients who name a given contact as their referrer, each with a View
 * button that opens that client's page. The server table calls ServerReloadAsync for each page.
 * That method builds a request from the table state plus ContactId, fetches from the referrals
 * endpoint and sorts the returned clients by name. ReloadTable lets an owner refresh the list
 * through the table reference captured during rendering. _showTableLoading is shared between the
 * loader and the rendered Loading attribute.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.Components;
using PELDERIX.Library.Extensions.CustomMudBlazor.Table;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Net.Http.Json;
using static PELDERIX.ClientServices.Web.Client.Components.Clients.View.Model.View.ViewClient;

namespace PELDERIX.ClientServices.Web.Client.Components.Contacts.Referrals
{
    [Authorize(Policy = "IsEnabled")]
    public class ContactReferrals : ComponentBase
    {
        /// <summary>
        /// Response here is ViewClient.Response, brought in by the using static directive. The
        /// field is set by the reference capture in BuildRenderTree, so it stays null until the
        /// first render.
        /// </summary>
        private FAServerTable<Response> _table = default!;

        [Inject]
        private AuthClient _authClient { get; set; } = default!;

        [Inject]
        private NavigationManager _navigationManager { get; set; } = default!;

        /// <summary>
        /// Identifies whose referrals are listed; it is copied into every page request.
        /// </summary>
        [Parameter]
        public int ContactId { get; set; }

        private bool _showTableLoading = true;

        /// <summary>
        /// Fetches one page of referred clients whenever the table loads, pages or reloads.
        /// </summary>
        private async Task<TableData<Response?>> ServerReloadAsync(TableState state)
        {
            _showTableLoading = true;

            // The request starts from the table state's paging and sort values and then gets
            // ContactId, so every page is limited to this contact.
            var request = state.ToRequest<ViewAllClients.Response>();
            request.ContactId = ContactId;

            var response = await _authClient.GetFromJsonAsync<ViewAllClients.Response>("api/Client/ViewAllReferredByContact/V1", request);

            // The flag is cleared before the null check, so both return paths stop the loading
            // indicator.
            _showTableLoading = false;

            if (response is null)
            {
                return new TableData<Response?>
                {
                    TotalItems = 0,
                    Items = []
                };
            }

            // Sorting runs only within the returned page: a page holding Zed and Amy shows Amy
            // then Zed, whatever order the server used.
            return new TableData<Response?>
            {
                TotalItems = response.TotalCount,
                Items = response.Clients.OrderBy(x => x.Name)
            };
        }

        /// <summary>
        /// Public hook for the owner. It must not be called before the first render, since _table
        /// is only set then, and Reload is not awaited.
        /// </summary>
        public Task ReloadTable()
        {
            _table.Reload();
            return Task.CompletedTask;
        }

        private void NavigateTo(int clientId)
        {
            // For example, client 42 opens /Clients/42.
            _navigationManager.NavigateTo($"/Clients/{clientId}");
        }

        /// <summary>
        /// Renders a titled card with an intro line and a server table that has a Name column and a
        /// View button in each row. The headers carry no sort labels, so the table offers no column
        /// sorting.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FACard>(0);
            builder.AddAttribute(1, "Title", "Referrals");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<MudCardContent>(3);
                cardBuilder.AddAttribute(4, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<MudText>(5);
                    contentBuilder.AddAttribute(6, "Typo", Typo.body1);
                    contentBuilder.AddAttribute(7, "Class", "pb-6");
                    contentBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddContent(9, "This contact is listed as a referrer for the following Clients:");
                    }));
                    contentBuilder.CloseComponent();

                    contentBuilder.OpenComponent<FAServerTable<Response>>(10);
                    contentBuilder.AddAttribute(11, "Loading", _showTableLoading);
                    contentBuilder.AddAttribute(12, "LoadingProgressColor", Color.Transparent);
                    contentBuilder.AddAttribute(13, "Class", "mb-4");
                    contentBuilder.AddAttribute(14, "ServerData", new Func<TableState, Task<TableData<Response>>>(ServerReloadAsync));
                    contentBuilder.AddAttribute(15, "HeaderContent", (RenderFragment)(headerBuilder =>
                    {
                        headerBuilder.OpenComponent<MudTh>(16);
                        headerBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(thBuilder =>
                        {
                            thBuilder.AddContent(18, "Name");
                        }));
                        headerBuilder.CloseComponent();

                        headerBuilder.OpenComponent<MudTh>(19);
                        headerBuilder.AddAttribute(20, "Class", "button-column");
                        headerBuilder.CloseComponent();
                    }));
                    contentBuilder.AddAttribute(21, "RowTemplate", (RenderFragment<Response>)(client => rowBuilder =>
                    {
                        rowBuilder.OpenComponent<MudTd>(22);
                        rowBuilder.AddAttribute(23, "DataLabel", "Name");
                        rowBuilder.AddAttribute(24, "Class", "mobile-remove-before-tag justify-center");
                        rowBuilder.AddAttribute(25, "ChildContent", (RenderFragment)(tdBuilder =>
                        {
                            tdBuilder.AddContent(26, client.Name);
                        }));
                        rowBuilder.CloseComponent();

                        rowBuilder.OpenComponent<MudTd>(27);
                        rowBuilder.AddAttribute(28, "Class", "pa-1 mobile-remove-before-tag");
                        rowBuilder.AddAttribute(29, "ChildContent", (RenderFragment)(tdBuilder =>
                        {
                            tdBuilder.OpenComponent<FAButton>(30);
                            tdBuilder.AddAttribute(31, "Color", Color.Default);
                            // StartIcon takes inline SVG markup for the button icon.
                            tdBuilder.AddAttribute(32, "StartIcon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><rect height=\"2\" width=\"9\" x=\"13\" y=\"7\"/><rect height=\"2\" width=\"9\" x=\"13\" y=\"15\"/><rect height=\"2\" width=\"6\" x=\"16\" y=\"11\"/><polygon points=\"13,12 8,7 8,11 2,11 2,13 8,13 8,17\"/></g></g>");
                            // Each row's lambda captures its own client, so the button opens that
                            // client.
                            tdBuilder.AddAttribute(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateTo(client.Id)));
                            tdBuilder.AddAttribute(34, "ChildContent", (RenderFragment)(buttonBuilder =>
                            {
                                buttonBuilder.AddContent(35, "View");
                            }));
                            tdBuilder.CloseComponent();
                        }));
                        rowBuilder.CloseComponent();
                    }));
                    // Captured after the table's attributes, storing the instance for ReloadTable.
                    contentBuilder.AddComponentReferenceCapture(36, value => _table = (FAServerTable<Response>)value);
                    contentBuilder.CloseComponent();
                }));
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
