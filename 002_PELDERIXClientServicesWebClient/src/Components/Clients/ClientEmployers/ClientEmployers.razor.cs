/*
 * Shows a server-paged table of one client's employers and fetches each page from the API using
 * the table's paging and sort state plus an optional search term. The table calls
 * ServerReloadAsync for its data. A search stores the term and asks the table to reload, which
 * leads back to that method. Row actions open a delete confirmation dialog built around a delete
 * URL, open a related-employers dialog, or navigate to the employer's page. EventCallback is
 * raised whenever a load yields no rows or no response.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientEmployers.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientEmployers.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Components.ConfirmationDeleteDialog;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientEmployers
{
    [Authorize(Policy = "IsEnabled")]
    public partial class ClientEmployers
    {
        [Parameter]
        public int ClientId { get; set; }

        [Parameter]
        public EventCallback EventCallback { get; set; }

        [Inject]
        private IDialogService _dialogService { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [Inject]
        private AuthClient _authClient { get; set; }

        [Inject]
        private ICurrentUserService _currentUser { get; set; }

        FAServerTable<ViewClientEmployer.Response> _table;

        private string _searchTerm = "";
        private bool _showTableLoading = true;
        private bool _isViewOwn;

        protected override void OnInitialized()
        {
            // Evaluated once at initialisation, so a change to the user's permissions is not
            // picked up until the component is created again.
            _isViewOwn = _currentUser.IsViewOwn();
        }

        private async Task<TableData<ViewClientEmployer.Response>> ServerReloadAsync(TableState state)
        {
            _showTableLoading = true;

            // For ClientId 7, page 0 and page size 10, this builds a URL containing
            // clientId=7&page=0&pageSize=10, followed by the sort direction name and the sort
            // label.
            string url = $"api/ClientEmployer/ViewAll/ByClient/V1?" +
                $"clientId={ClientId}&" +
                $"page={state.Page}&" +
                $"pageSize={state.PageSize}&" +
                $"sortDirection={state.SortDirection}&" +
                $"sortLabel={state.SortLabel}";

            // The search parameter is added only for a non-empty term. The term is escaped so that
            // spaces or ampersands cannot break the query string.
            if (!string.IsNullOrEmpty(_searchTerm))
            {
                url += $"&searchTerm={Uri.EscapeDataString(_searchTerm)}";
            }
            var response = await _authClient.GetFromJsonAsync<ViewAllClientEmployers.Response>(url);

            if (response != null)
            {
                // A zero total still returns the empty page normally. It only notifies the owner
                // through the callback.
                if (response.TotalCount == 0)
                {
                    await EventCallback.InvokeAsync();
                }

                _showTableLoading = false;

                return new TableData<ViewClientEmployer.Response>()
                {
                    TotalItems = response.TotalCount,
                    Items = response.ClientEmployers
                };
            }
            // When there is no response, the owner is notified and an empty page is returned
            // instead of failing the table.
            await EventCallback.InvokeAsync();


            _showTableLoading = false;
            return new TableData<ViewClientEmployer.Response>() { TotalItems = 0, Items = Enumerable.Empty<ViewClientEmployer.Response>() };
        }

        private async Task OnSearchAsync(string value)
        {
            _searchTerm = value;
            await ReloadTable();
        }

        public Task ReloadTable()
        {
            // Reload makes the table call ServerReloadAsync again with its current state. _table
            // has to be assigned before this runs.
            _table.Reload();
            return Task.CompletedTask;
        }

        private Task OpenAreYouSureFormDialog(int employerId)
        {
            var parameters = new DialogParameters()
            {
                ["DialogContent"] = DeleteDialogPopupContent($"api/ClientEmployer/Delete/V1?clientId={ClientId}&employerId={employerId}")
            };
            _dialogService.Show<FADialog>("Are you sure?", parameters);
            return Task.CompletedTask;
        }

        private Task OpenRelatedEmployersDialog(int employerId)
        {
            var parameters = new DialogParameters()
            {
                ["DialogContent"] = ViewRelatedEmployersDialogContent(employerId)
            };
            _dialogService.Show<FADialog>("Related employers", parameters);
            return Task.CompletedTask;
        }


        private void NavigateTo(int employerId)
        {
            // Passing false navigates within the app without forcing a full page load.
            _navigationManager.NavigateTo($"/Employers/{employerId}", false);
        }
    }
}
