/*
 * Shows one client's schemes in a server-paged table and offers per-scheme actions: a delete
 * confirmation dialog, trustees and employers dialogs, and navigation to the scheme page. On each
 * page, sort or reload, the table calls ServerReloadAsync, which fetches one page of schemes from
 * the API. EventCallback notifies the parent whenever that fetch finds no schemes. _isViewOwn is
 * set once, on initialisation, from the current user service.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes
{
    [Authorize(Policy = "IsEnabled")]
    public partial class ClientSchemes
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

        /// <summary>
        /// ReloadTable dereferences this field, so it must be assigned before ReloadTable is
        /// called.
        /// </summary>
        private FAServerTable<ViewClientScheme.Response> _table;

        private bool _showTableLoading = true;

        private bool _isViewOwn = false;

        protected override void OnInitialized()
        {
            _isViewOwn = _currentUser.IsViewOwn();
        }

        /// <summary>
        /// Builds the query from the table state, so page 2 with page size 10 sends
        /// page=2&amp;pageSize=10, along with the sort direction and label.
        /// </summary>
        private async Task<TableData<ViewClientScheme.Response>> ServerReloadAsync(TableState state)
        {
            _showTableLoading = true;

            var view = await _authClient.GetFromJsonAsync<ViewAllClientSchemes.Response>(
                $"api/ClientScheme/ViewAll/ByClient/V1?clientId={ClientId}&page={state.Page}&pageSize={state.PageSize}&sortDirection={state.SortDirection}&sortLabel={state.SortLabel}");

            if (view != null)
            {
                // A zero total tells the parent that this client has no schemes, though the empty
                // page is still returned to the table.
                if (view.TotalCount == 0)
                {
                    await EventCallback.InvokeAsync();
                }

                _showTableLoading = false;

                return new TableData<ViewClientScheme.Response>
                { TotalItems = view.TotalCount, Items = view.ClientSchemes };
            }

            // A null response is handled like an empty result: the parent is notified and the
            // table shows zero rows.
            await EventCallback.InvokeAsync();
            _showTableLoading = false;
            return new TableData<ViewClientScheme.Response>
            { TotalItems = 0, Items = Enumerable.Empty<ViewClientScheme.Response>() };
        }

        public Task ReloadTable()
        {
            _table.Reload();
            return Task.CompletedTask;
        }

        private Task OpenAreYouSureFormDialog(int schemeId)
        {
            // The delete endpoint URL carries both the client and the scheme id, so the dialog
            // content is built for this one scheme.
            var dialogParameters = new DialogParameters
            {
                ["DialogContent"] = DeleteDialogPopupContent(
                    $"api/ClientScheme/Delete/V1?clientId={ClientId}&schemeId={schemeId}"),
            };
            // The dialog is shown and not awaited, so this method returns before the user answers.
            _dialogService.Show<FADialog>("Are you sure?", dialogParameters);
            return Task.CompletedTask;
        }

        private Task OpenTrusteesDialog(int schemeId)
        {
            var dialogParameters = new DialogParameters
            {
                ["DialogContent"] =
                    ViewTrusteesDialogContent(schemeId, ClientId),
            };
            _dialogService.Show<FADialog>("Trustees", dialogParameters);
            return Task.CompletedTask;
        }

        private Task OpenEmployersDialog(int schemeId)
        {
            var dialogParameters = new DialogParameters
            {
                ["DialogContent"] =
                    ViewEmployersDialogContent(schemeId),
            };
            _dialogService.Show<FADialog>("Employers", dialogParameters);
            return Task.CompletedTask;
        }

        private void NavigateTo(int schemeId)
        {
            // Each scheme id maps to its own route, so scheme 7 goes to /Schemes/7.
            _navigationManager.NavigateTo($"/Schemes/{schemeId}");
        }
    }
}
