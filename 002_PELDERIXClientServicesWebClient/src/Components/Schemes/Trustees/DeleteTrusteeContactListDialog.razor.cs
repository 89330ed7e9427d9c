/*
 * Code-behind for a dialog that lists a trustee contact's contact lists for a scheme in a
 * server-paged table, lets the user tick lists to delete, and opens a confirmation dialog with the
 * delete request. Each page load replaces ContactLists and clears the ticked ids; the tick
 * handlers keep the id list and selection list in step and enable deletion.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Components.ConfirmationDeleteDialog;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.Components;
using PELDERIX.Library.Abstracts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.Trustees
{
    [Authorize(Policy = "IsEnabled")]
    public partial class DeleteTrusteeContactListDialog
    {
        [Inject] private AuthClient _authClient { get; set; }
        [Inject] private IDialogService _dialogService { get; set; }
        
        /// <summary>
        /// Sent as contactId in both the load and delete URLs.
        /// </summary>
        [Parameter] public int ContactId { get; set; }
        /// <summary>
        /// Must be set before the table loads, because its Value is read when building the request
        /// URL.
        /// </summary>
        [Parameter] public int? SchemeId { get; set; }
        [CascadingParameter] private MudDialogInstance _mudDialog { get; set; }

        public IEnumerable<ViewContactList.Response> ContactLists = new List<ViewContactList.Response>();

        public IDialogReference DialogRef;
        public List<int> ContactListIds = new List<int>();
        private FAServerTable<ViewContactList.Response> _table;
        private readonly List<ViewContactList.Response> _selectedContactLists = new List<ViewContactList.Response>();
        private bool _canDeleteContactListMembers;
        private bool _showTableLoading = true;
        private bool _selectAll;

        /// <summary>
        /// Called by the table for each page; a null response yields an empty table with TotalItems
        /// 0.
        /// </summary>
        private async Task<TableData<ViewContactList.Response>> ServerReloadAsync(TableState state)
        {
            _showTableLoading = true;
            var page = $"api/ContactList/ViewAllForTrustee/V1?contactId={ContactId}&schemeId={SchemeId.Value}&page={state.Page}&pageSize={state.PageSize}";
            var response = await _authClient.GetFromJsonAsync<ViewAllContactLists.Response>(page);

            ContactLists = response?.ContactLists ?? Enumerable.Empty<ViewContactList.Response>();

            // Clearing here and resetting the flag means each newly loaded page starts with no ids
            // queued and deletion disabled.
            ContactListIds.Clear();
            _canDeleteContactListMembers = false;

            StateHasChanged();
            _showTableLoading = false;

            return response is null ?
                new TableData<ViewContactList.Response> { TotalItems = 0, Items = Enumerable.Empty<ViewContactList.Response>() }
                : new TableData<ViewContactList.Response> { TotalItems = response.TotalCount, Items = response.ContactLists.OrderBy(x => x.ClientName) };
        }

        public Task ReloadTable()
        {
            _table.Reload();

            return Task.CompletedTask;
        }

        private async Task ReloadAndCloseAsync()
        {
            await ReloadTable();

            // The dialog closes if every list was selected, or if the page held a single list.
            if (_selectAll || ContactLists.Count() == 1)
            {
                _mudDialog.Close();
            }
        }

        private async Task ToggleAllDeleteableAsync(bool isChecked)
        {
            _selectAll = isChecked;
            foreach (var contactList in ContactLists)
                await ToggleDeleteable(contactList, isChecked);
        }
        /// <summary>
        /// Updates the row's ToDelete flag and both tracking lists together; the Contains checks
        /// stop a repeated tick from adding an id twice, and unticking an absent item changes
        /// nothing.
        /// </summary>
        private Task ToggleDeleteable(ViewContactList.Response response, bool isChecked)
        {
            response.ToDelete = isChecked;
            if (isChecked)
            {
                if (!ContactListIds.Contains(response.Id))
                {
                    ContactListIds.Add(response.Id);
                }

                if (!_selectedContactLists.Contains(response))
                {
                    _selectedContactLists.Add(response);
                }
            }
            else
            {
                ContactListIds.Remove(response.Id);

                _selectedContactLists.Remove(response);
            }
            // Deletion is allowed only while at least one list is selected.
            _canDeleteContactListMembers = _selectedContactLists.Any();

            StateHasChanged();

            return Task.CompletedTask;
        }

        private Task OpenAreYouSureFormDialog(List<int> contactListIds)
        {
            // For example, ids 3 and 7 become "3,7" in the contactListIdsAsString query value.
            string joinedString = string.Join(",", contactListIds);
            var parameters = new DialogParameters { [nameof(FADialog.DialogContent)] = DeleteDialogPopupContent($"api/ContactListMember/DeleteAll/V1?contactId={ContactId}&contactListIdsAsString={joinedString}") };
            // The reference is stored so the dialog can be reached after it opens.
            DialogRef = _dialogService.Show<FADialog>("Are you sure?", parameters);

            return Task.CompletedTask;
        }
    }
}
