/*
 * Fills a server-paged table with the clients linked to one service. ServerReloadAsync builds a
 * query from ServiceId and the table state's page and page size, fetches it through the injected
 * auth client and maps the reply into table data. ReloadTable lets callers ask the table to fetch
 * again, and _showTableLoading marks a fetch in progress.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System.Net.Http.Json;
using ClientResponse = PELDERIX.ClientServices.Web.Client.Components.Clients.View.Model.View.ViewClient.Response;
using ViewAllClientsResponse = PELDERIX.ClientServices.Web.Client.Components.Clients.View.Model.ViewAll.ViewAllClients.Response;

namespace PELDERIX.ClientServices.Web.Client.Components.Management.Services.Clients
{
    [Authorize(Policy = "IsEnabled")]
    public partial class ServiceClients : ComponentBase
    {
        [Inject]
        private HttpClients.AuthClient _authClient { get; set; }

        [Parameter]
        public int ServiceId { get; set; }

        private PELDERIX.Components.FAServerTable<ClientResponse> _table;
        private bool _showTableLoading = true;

        private async Task<TableData<ClientResponse>> ServerReloadAsync(TableState state)
        {
            _showTableLoading = true;

            // For example, ServiceId 7 with page 2 and page size 10 gives
            // "...?serviceId=7&page=2&pageSize=10".
            var url = $"api/ClientService/ViewAll/ByService/V1?serviceId={ServiceId}&page={state.Page}&pageSize={state.PageSize}";
            var response = await _authClient.GetFromJsonAsync<ViewAllClientsResponse?>(url, false);

            _showTableLoading = false;
            if (response == null)
            {
                // A null reply becomes an empty page with a total of zero, so the table shows no
                // rows.
                return new TableData<ClientResponse>() { TotalItems = 0, Items = Enumerable.Empty<ClientResponse>() };
            }

            // The sort by name covers only the clients on this page, while TotalItems takes the
            // server's full count so paging spans every page.
            return new TableData<ClientResponse> { TotalItems = response.TotalCount, Items = response.Clients.OrderBy(x => x.Name) };
        }

        public Task ReloadTable()
        {
            // The Task returned by Reload is not awaited; a completed task is returned at once.
            _table.Reload();
            return Task.CompletedTask;
        }
    }
}
