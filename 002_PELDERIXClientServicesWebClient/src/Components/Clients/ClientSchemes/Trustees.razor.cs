/*
 * Blazor component that shows a scheme's trustees in a server-paged table and opens dialogs to add
 * a trustee or delete one. Each table page is fetched from the trustee API by scheme id, page and
 * page size. Deletion runs in two steps that share the ContactId field. Opening the confirmation
 * dialog stores the contact first. The follow-up step then checks that contact's contact lists,
 * offers to remove the trustee from them if there are any, and reloads the table.
 */
using PELDERIX.ClientServices.Web.Client.Authorization.Policies;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Components.ConfirmationDeleteDialog;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.Trustees.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.Trustees.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes
{
    [Authorize(Policy = Policies.IS_ENABLED)]
    public partial class Trustees : ComponentBase
    {
        [Inject]
        private AuthClient _authClient { get; set; } = default!;
        [Inject]
        private IDialogService _dialogService { get; set; } = default!;
        [Inject]
        private NavigationManager _navigationManager { get; set; } = default!;
        [Inject]
        private ICurrentUserService _currentUser { get; set; } = default!;
        [CascadingParameter]
        private MudDialogInstance _mudDialog { get; set; } = default!;

        [Parameter]
        public int SchemeId { get; set; }
        [Parameter]
        public int ClientId { get; set; }

        private FAServerTable<ViewTrustee.Response>? _table;
        private bool _showTableLoading = true;
        /// <summary>
        /// Set once in OnInitialized from the current user and not refreshed afterwards.
        /// </summary>
        private bool _isViewOwn;

        public int ContactListId { get; set; }
        /// <summary>
        /// Holds the contact chosen in OpenAreYouSureDialog, so the follow-up step can still reach
        /// it after the confirmation dialog closes.
        /// </summary>
        public int ContactId = new();

        protected override void OnInitialized()
        {
            _isViewOwn = _currentUser.IsViewOwn();
        }
        /// <summary>
        /// The table's page and page size go straight into the query, so page 2 with size 10
        /// requests page=2&amp;pageSize=10.
        /// </summary>
        private async Task<TableData<ViewTrustee.Response>> ServerReloadAsync(TableState state)
        {
            _showTableLoading = true;
            var uri = $"api/Trustee/ViewAll/ByScheme/V1?schemeId={SchemeId}&page={state.Page}&pageSize={state.PageSize}";
            var response = await _authClient.GetFromJsonAsync<ViewAllTrustees.Response>(uri);
            _showTableLoading = false;

            // A null response gives an empty table with zero total items.
            return response == null ? new()
            {
                TotalItems = 0,
                Items = Enumerable.Empty<ViewTrustee.Response>()
            } : new()
            {
                TotalItems = response.TotalCount,
                Items = response.Trustees.OrderBy(x => x.Fullname)
            };
        }
        private Task OpenCreateClientSchemeTrusteeDialog()
        {
            var parameters = new DialogParameters()
            {
                { "DialogContent", ViewCreateTrustee() }
            };
            // The dialog is shown without being awaited, so the method returns at once.
            _dialogService.Show<FADialog>("Add trustee", parameters);
            return Task.CompletedTask;
        }
        public Task ReloadTable()
        {
            // The table reference must already be bound, which happens once it has rendered;
            // before that this would throw.
            _table!.Reload();
            return Task.CompletedTask;
        }
        private Task OpenAreYouSureDialog(int contactId)
        {
            // This must run before ReloadOpenDeleteTrusteeContactListAsync, which reads this field
            // rather than taking an argument.
            ContactId = contactId;
            var parameters = new DialogParameters()
            {
                { "DialogContent", DeleteDialogPopupContent($"api/Trustee/Delete/V1?schemeId={SchemeId}&contactId={contactId}") }
            };
            _dialogService.Show<FADialog>("Are you sure?", parameters);
            return Task.CompletedTask;
        }
        private async Task ReloadOpenDeleteTrusteeContactListAsync()
        {
            // The contact-list check comes first, then the table reload.
            await OpenDeleteTrusteeContactListDialogPopupContentAsync(ContactId);
            await ReloadTable();
        }
        private async Task OpenDeleteTrusteeContactListDialogPopupContentAsync(int contactId)
        {
            // Only the first 10 lists are requested, because the code only needs to know whether
            // any exist.
            var uri = $"api/ContactList/ViewAll/ByContact/V1?contactId={ContactId}&pageSize=10";
            var contactLists = await _authClient.GetFromJsonAsync<ViewAllContactLists.Response>(uri);

            // With no lists found, no dialog opens and nothing else happens.
            if (contactLists.ContactLists.Any())
            {
                var parameters = new DialogParameters()
                {
                    { "DialogContent", DeleteTrusteeContactListDialogPopupContent(contactId, SchemeId) }
                };
                _dialogService.Show<FADialog>("Remove trustee from contact lists?", parameters);
            }
        }
        private void NavigateToContact(int contactId)
        {
            // Passing false means the app navigates without forcing a full page load.
            _navigationManager.NavigateTo($"/Contacts/{contactId}", false);
        }
    }
}
