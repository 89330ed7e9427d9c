/*
 * Shows the trustees of one scheme in a server-paged table, and lets the user add a trustee,
 * toggle chair of board, open a contact, or delete a trustee. The table pulls each page from the
 * trustee API through ServerReloadAsync, and other actions call ReloadTable to refresh it. Delete
 * first opens a confirmation dialog and stores the chosen contact in ContactId. A later step reads
 * ContactId to check the contact's lists, offer their removal, and then reload.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.Trustees.Create;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.Trustees.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.Trustees.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.Trustees.View
{
    [Authorize(Policy = "IsEnabled")]
    public partial class SchemeTrustees : ComponentBase
    {
        [Inject] private AuthClient _authClient { get; set; }
        [Inject] private IDialogService _dialogService { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private ICurrentUserService _currentUser { get; set; }
        [Inject] private ISnackbar _snackbar { get; set; }

        /// <summary>
        /// Starts true so the table shows loading before the first fetch; cleared once a response
        /// arrives.
        /// </summary>
        private bool _showTableLoading = true;

        [Parameter] public int SchemeId { get; set; }

        private FAServerTable<ViewTrustee.Response> _table;

        /// <summary>
        /// Set by OpenAreYouSureDialog and read by the contact-list follow-up, so that follow-up
        /// must run after a delete has been chosen.
        /// </summary>
        public int ContactId;

        private bool _isViewOwn;

        protected override void OnInitialized()
        {
            _isViewOwn = _currentUser.IsViewOwn();
        }

        /// <summary>
        /// Page and PageSize come from the table state. A null response gives an empty page with
        /// total zero. The name sort only orders rows within the fetched page, so order across
        /// pages stays as the server returned it.
        /// </summary>
        private async Task<TableData<ViewTrustee.Response>> ServerReloadAsync(TableState state)
        {
            _showTableLoading = true;

            var requestUri =
                $"api/Trustee/ViewAll/ByScheme/V1?schemeId={SchemeId}&page={state.Page}&pageSize={state.PageSize}";
            ViewAllTrustees.Response? response = await _authClient.GetFromJsonAsync<ViewAllTrustees.Response>(requestUri);

            _showTableLoading = false;
            return response == null
                ? new TableData<ViewTrustee.Response> { TotalItems = 0, Items = Enumerable.Empty<ViewTrustee.Response>() }
                : new TableData<ViewTrustee.Response>
                { TotalItems = response.TotalCount, Items = response.Trustees.OrderBy(x => x.ContactFullname) };
        }

        public Task ReloadTable()
        {
            _table.Reload();
            return Task.CompletedTask;
        }

        private Task OpenAreYouSureDialog(int contactId)
        {
            ContactId = contactId;

            var dialogParameters = new DialogParameters
            {
                { "DialogContent", DeleteDialogPopupContent($"api/Trustee/Delete/V1?schemeId={SchemeId}&contactId={contactId}") }
            };

            _dialogService.Show<FADialog>("Are you sure?", dialogParameters);
            return Task.CompletedTask;
        }

        private async Task ReloadOpenDeleteTrusteeContactListAsync()
        {
            // The dialog is shown without waiting for its result, so the table reloads straight
            // away whether or not any lists were found.
            await OpenDeleteTrusteeContactListDialogPopupContentAsync(ContactId);
            await ReloadTable();
        }

        private void NavigateTo(int contactId)
        {
            // Passing false does not force a full page load, so routing stays inside the app.
            _navigationManager.NavigateTo($"/Contacts/{contactId}", false);
        }

        private Task OpenCreateTrusteeDialog()
        {
            var dialogParameters = new DialogParameters { { "DialogContent", ViewCreateTrustee() } };
            _dialogService.Show<FADialog>("Add trustee", dialogParameters);
            return Task.CompletedTask;
        }

        private async Task OpenDeleteTrusteeContactListDialogPopupContentAsync(int contactId)
        {
            // Uses the ContactId field rather than the argument; the caller passes that same
            // field. Ten rows are enough because only whether any list exists is checked.
            var requestUri =
                $"api/ContactList/ViewAllForTrustee/V1?contactId={ContactId}&schemeId={SchemeId}&pageSize=10";
            ViewAllContactLists.Response response = await _authClient.GetFromJsonAsync<ViewAllContactLists.Response>(requestUri);

            var contactHasLists = response.ContactLists.Any();

            // If there are no lists, no dialog opens and the method simply returns.
            if (contactHasLists)
            {
                var dialogParameters = new DialogParameters
                {
                    { "DialogContent", DeleteTrusteeContactListDialogPopupContent(contactId, SchemeId) }
                };

                _dialogService.Show<FADialog>("Remove trustee from contact lists?", dialogParameters);
            }
        }

        private async Task ChangeChairOfBoardAsync(bool newCheckboxValue, int contactId)
        {

            // The bool is interpolated as True or False in the query string.
            var requestUri =
                $"api/Trustee/UpdateChairOfBoard/V1?contactId={contactId}&schemeId={SchemeId}&isChecked={newCheckboxValue}";
            await _authClient.PostAsync(requestUri);

            // Reached only if PostAsync returns without throwing; an exception skips both the
            // message and the reload.
            _snackbar.Add("Chair of board updated.", Severity.Success);
            await ReloadTable();
            StateHasChanged();
        }
    }
}
