/*
 * Dialog body that lists the client services linked to one contract, each with a View button.
 * FAServerTable calls ServerReload, which fetches the services for ClientId and ContractId from
 * the ByContract endpoint and converts the response into TableData. The View button opens a nested
 * FADialog titled with the service name and holding ViewClientServiceDialog. That inner dialog
 * receives RefreshAssociatedServices as its UpdateClientServicesList callback. Changes made there
 * therefore reload this table and then pass outward through the ReloadTable parameter to whatever
 * opened this dialog.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.View.Model;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using PELDERIX.Components;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientContracts
{
    [Authorize(Policy = "IsEnabled")]
    public class ViewContractClientServicesDialog : ComponentBase
    {
        /// <summary>
        /// Passed to the table as Loading; stays true until the first fetch finishes.
        /// </summary>
        private bool _showTableLoading = true;
        [Inject] private IDialogService _dialogService { get; set; } = default!;
        /// <summary>
        /// Set by the reference capture in BuildRenderTree, and null before the first render.
        /// </summary>
        private FAServerTable<ViewClientService.Response>? _table;

        /// <summary>
        /// Raised after this table reloads so the parent can refresh its own list; if no delegate
        /// is bound, InvokeAsync completes without doing anything.
        /// </summary>
        [Parameter] public EventCallback ReloadTable { get; set; }
        [Parameter] public int ClientId { get; set; }
        [Parameter] public int ContractId { get; set; }

        private async Task<TableData<ViewClientService.Response>> ServerReload(TableState state)
        {
            _showTableLoading = true;

            // The query has no page or page size, so the TableState argument is not used and the
            // table shows whatever set the endpoint returns.
            string uri = $"api/ClientService/ViewAll/ByContract/V1?clientId={ClientId}&contractId={ContractId}";

            var viewContractServices = await authClient.GetFromJsonAsync<ViewAllClientServices.Response>(uri);

            StateHasChanged();
            _showTableLoading = false;
            // A null response body becomes an empty table with zero items instead of an exception.
            if (viewContractServices == null)
            {
                return new TableData<ViewClientService.Response>() { TotalItems = 0, Items = Enumerable.Empty<ViewClientService.Response>() };
            }
            else
            {
                // TotalItems comes from the server's TotalCount, not from counting ClientServices.
                return new TableData<ViewClientService.Response>() { TotalItems = viewContractServices.TotalCount, Items = viewContractServices.ClientServices };
            }
        }

        private async Task RefreshAssociatedServices()
        {
            // The table is reloaded first, then the parent is notified.
            _table!.Reload(); // Refresh the table
            await ReloadTable.InvokeAsync();
        }

        /// <summary>
        /// Returns a completed task because Show does not wait for the dialog to close, and the
        /// dialog's result is never read.
        /// </summary>
        private Task OpenViewClientServiceDialog(ViewClientService.Response clientService)
        {
            var parameters = new DialogParameters
            {
                { "DialogContent", ViewClientServiceDialogContent(clientService) }
            };

            _dialogService.Show<FADialog>(clientService.ServiceName, parameters);

            return Task.CompletedTask;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.body1);
            builder.AddComponentParameter(2, "Class", "pb-6");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(textContent =>
            {
                textContent.AddContent(4, "This contract is associated with the following services:");
            }));
            builder.CloseComponent();

            builder.OpenComponent<FAServerTable<ViewClientService.Response>>(5);
            builder.AddComponentParameter(6, "Loading", _showTableLoading);
            builder.AddComponentParameter(7, "LoadingProgressColor", Color.Transparent);
            builder.AddComponentParameter(8, "Class", "mb-4");
            builder.AddComponentParameter(9, "ServerData", new Func<TableState, Task<TableData<ViewClientService.Response>>>(ServerReload));
            builder.AddComponentParameter(10, "HeaderContent", (RenderFragment)(headerContent =>
            {
                headerContent.OpenComponent<MudTh>(11);
                headerContent.AddAttribute(12, "ChildContent", (RenderFragment)(thContent => thContent.AddContent(13, "Name")));
                headerContent.CloseComponent();

                headerContent.OpenComponent<MudTh>(14);
                headerContent.AddComponentParameter(15, "Class", "button-column");
                headerContent.CloseComponent();
            }));
            builder.AddComponentParameter(16, "RowTemplate", (RenderFragment<ViewClientService.Response>)(service => rowContent =>
            {
                rowContent.OpenComponent<MudTd>(17);
                rowContent.AddComponentParameter(18, "DataLabel", "Name");
                rowContent.AddComponentParameter(19, "Class", "mobile-remove-before-tag justify-center");
                rowContent.AddAttribute(20, "ChildContent", (RenderFragment)(tdContent => tdContent.AddContent(21, service.ServiceName)));
                rowContent.CloseComponent();

                rowContent.OpenComponent<MudTd>(22);
                rowContent.AddComponentParameter(23, "Class", "pa-1 mobile-remove-before-tag");
                rowContent.AddAttribute(24, "ChildContent", (RenderFragment)(tdContent =>
                {
                    tdContent.OpenComponent<FAButton>(25);
                    tdContent.AddComponentParameter(26, "Color", Color.Default);
                    tdContent.AddComponentParameter(27, "StartIcon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><rect height=\"2\" width=\"9\" x=\"13\" y=\"7\"/><rect height=\"2\" width=\"9\" x=\"13\" y=\"15\"/><rect height=\"2\" width=\"6\" x=\"16\" y=\"11\"/><polygon points=\"13,12 8,7 8,11 2,11 2,13 8,13 8,17\"/></g></g>");
                    // Each row's lambda captures its own service, so the button opens the dialog
                    // for that row.
                    tdContent.AddComponentParameter(28, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenViewClientServiceDialog(service)));
                    tdContent.AddAttribute(29, "ChildContent", (RenderFragment)(buttonContent => buttonContent.AddContent(30, "View")));
                    tdContent.CloseComponent();
                }));
                rowContent.CloseComponent();
            }));
            // Sets _table once the table component exists, which RefreshAssociatedServices relies
            // on.
            builder.AddComponentReferenceCapture(31, component => _table = (FAServerTable<ViewClientService.Response>)component);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the inner dialog's content, creating a new callback bound to this component on
        /// each call.
        /// </summary>
        public RenderFragment ViewClientServiceDialogContent(ViewClientService.Response clientService) => new RenderFragment(__builder2 =>
        {
            __builder2.OpenComponent<ViewClientServiceDialog>(0);
            __builder2.AddComponentParameter(1, "ClientService", clientService);
            __builder2.AddComponentParameter(2, "UpdateClientServicesList", EventCallback.Factory.Create(this, RefreshAssociatedServices));
            __builder2.CloseComponent();
        });
        /// <summary>
        /// The client that ServerReload uses to fetch the contract's services.
        /// </summary>
        [Inject] private AuthClient authClient { get; set; } = default!;

    }
}
