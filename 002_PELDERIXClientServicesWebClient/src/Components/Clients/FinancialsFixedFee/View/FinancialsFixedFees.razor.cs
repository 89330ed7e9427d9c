/*
 * Shows a client's fixed fees for one year in a paged server-side table grouped by service
 * category, with a "Total" row added per category. ServerReloadAsync fetches a page and also
 * refreshes the available years, the selected year, the subtotal and the fee count, which
 * ReloadTableForYear and ReloadTableAfterDeletion use when they trigger a reload. Inline edits go
 * through BackupItem, then either CommitEditAsync, which posts the row and reloads, or
 * ResetItemToOriginalValues. Delete, add-fee and add-year actions open a shared dialog component
 * with content built elsewhere in the partial class.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.FinancialsFixedFee.Edit.Model;
using PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsFixedFee.View.Model.View;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsFixedFee.View
{
    [Authorize(Policy = "IsEnabled")]
    public partial class FinancialsFixedFees
    {
        private readonly ViewFinancialsFixedFeeValidator _validator = new ViewFinancialsFixedFeeValidator();
        private FAServerTable<ViewFinancialsFixedFee.Response> _table = default!;
        private bool _showTableLoading = true;

        private ViewFinancialsFixedFee.Response _itemBeforeEdit = default!;
        private EditFinancialsFixedFee.Request _editModel = default!;

        /// <summary>
        /// Groups rows by service category; the total rows made in GetTotalAndSubTotalRows carry
        /// the same category key, so each one falls inside its own category's group.
        /// </summary>
        private readonly TableGroupDefinition<ViewFinancialsFixedFee.Response> _groupDefinition = new()
        {
            Expandable = true,
            IsInitiallyExpanded = true,
            Selector = (e) => e.ServiceCategoryName,
            GroupName = string.Empty
        };

        /// <summary>
        /// Total count from the last fetch, kept so that ReloadTableAfterDeletion can tell when the
        /// last fee of the year has gone.
        /// </summary>
        private int _numberOfFixedFees = 0;
        private bool _isViewOwn;

        [Inject]
        private AuthClient _authClient { get; set; } = default!;
        [Inject]
        private IDialogService _dialogService { get; set; } = default!;
        [Inject]
        private Utils.Services.ICurrentUserService _currentUser { get; set; } = default!;
        [Parameter]
        public int ClientId { get; set; }
        public int SelectedYear { get; set; }
        public IEnumerable<int> AvailableYears { get; set; } = default!;
        public decimal Subtotal { get; set; }
        public bool EditingEnabled { get; set; }
        /// <summary>
        /// Formats with two decimals and the current culture's separators, e.g. a Subtotal of
        /// 1234.5 gives "£1,234.50" under en-GB.
        /// </summary>
        public string TotalText => $"£{Subtotal:N2}";

        protected override void OnInitialized()
        {
            EditingEnabled = false;

            _isViewOwn = _currentUser.IsViewOwn();
        }

        /// <summary>
        /// Called by the table for each page load, and after any Reload; the current paging and
        /// sort label from the table state go into the query string.
        /// </summary>
        private async Task<TableData<ViewFinancialsFixedFee.Response>> ServerReloadAsync(TableState state)
        {
            _showTableLoading = true;

            var requestUri = $"api/FinancialsFixedFee/ViewAllByClientAndByYear/V1?clientId={ClientId}&year={SelectedYear}&page={state.Page}&pageSize={state.PageSize}&sortLabel={state.SortLabel}";

            //if a particular financial year has been selected then add it to the query string
            if (SelectedYear > 0)
            {
                requestUri += $"&year={SelectedYear}";
            }

            var viewResponseAllFinancialsFixedFee = await _authClient.GetFromJsonAsync<Model.ViewAll.ViewAllFinancialsFixedFees.Response>(requestUri, false);

            AvailableYears = viewResponseAllFinancialsFixedFee.AvailableYears;
            // The server picks the year when none was chosen, and that year is kept for the next
            // request.
            SelectedYear = viewResponseAllFinancialsFixedFee.SelectedYear!.Value;
            Subtotal = viewResponseAllFinancialsFixedFee.SubTotal;

            _numberOfFixedFees = viewResponseAllFinancialsFixedFee.TotalCount;

            // Re-renders now so that the year selector and subtotal update from this response
            // before the rows are handed back to the table.
            StateHasChanged();

            var items = GetTotalAndSubTotalRows(viewResponseAllFinancialsFixedFee.FinancialsFixedFees);

            _showTableLoading = false;

            return new TableData<ViewFinancialsFixedFee.Response>() { TotalItems = viewResponseAllFinancialsFixedFee.TotalCount, Items = items };
        }

        public Task ReloadTableForYear(int year)
        {
            SelectedYear = year;

            _table.Reload();

            return Task.CompletedTask;
        }

        public Task ReloadTableAfterDeletion()
        {
            //If the client only had one agreed fee and it has now been deleted select a new year to display
            if (_numberOfFixedFees == 1 && AvailableYears.Count() >= 2)
            {
                // Moves to the latest other year; e.g. with years 2022, 2023 and 2024 and 2024
                // selected, 2023 is picked.
                SelectedYear = AvailableYears.OrderByDescending(x => x).First(x => x != SelectedYear);
            }

            _table.Reload();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Appends one total row per category after all data rows; e.g. X 100, X 50 and Y 20 give
        /// five rows, ending in Total X 150 and Total Y 20. Every total row takes the year of the
        /// first item in the list, and an empty input returns an empty list.
        /// </summary>
        private List<ViewFinancialsFixedFee.Response> GetTotalAndSubTotalRows(IEnumerable<ViewFinancialsFixedFee.Response> items)
        {
            var allItems = items.ToList();

            foreach (var group in allItems.GroupBy(x => x.ServiceCategoryName))
            {
                var totalFixedFees = group.Select(x => x.FixedFee).Sum();

                allItems.Add(new ViewFinancialsFixedFee.Response()
                {
                    ServiceName = "Total",
                    ServiceCategoryName = group.Key,
                    Year = allItems.First().Year,
                    FixedFee = totalFixedFees,
                    IsTotalRow = true
                });
            }

            return allItems;
        }

        private async Task CommitEditAsync(object item)
        {
            // Builds the edit request from the row's identifiers and its FixedFee, which may have
            // been changed in the table, then posts it and reloads the table so the totals are
            // recalculated.
            var fixedFee = (ViewFinancialsFixedFee.Response)item;

            _editModel = new()
            {
                Id = fixedFee.Id,
                ClientId = fixedFee.ClientId,
                ServiceId = fixedFee.ServiceId,
                ClientServiceId = fixedFee.ClientServiceId,
                Year = fixedFee.Year,
                FixedFee = fixedFee.FixedFee
            };

            var requestUri = "api/FinancialsFixedFee/Edit/V1";
            await _authClient.PostAsJsonAsync(requestUri, _editModel, false);
            _table.Reload();
        }

        private void ToggleEditing()
        {
            EditingEnabled = !EditingEnabled;
        }

        /// <summary>
        /// Backs up only FixedFee, since that is the one field a cancel restores; this must run
        /// before ResetItemToOriginalValues, or the backup is still unset.
        /// </summary>
        private void BackupItem(object element)
        {
            _itemBeforeEdit = new()
            {
                FixedFee = ((ViewFinancialsFixedFee.Response)element).FixedFee
            };
        }

        private void ResetItemToOriginalValues(object element)
        {
            ((ViewFinancialsFixedFee.Response)element).FixedFee = _itemBeforeEdit.FixedFee;
        }

        private Task OpenAreYouSureFormDialog(ViewFinancialsFixedFee.Response financialsFixedFee)
        {
            // The delete URI carries the row id and this component's ClientId; the request is left
            // to the dialog content to send.
            DialogParameters parameters = new()
            {
                { "DialogContent", DeleteDialogPopupContent(uri: $"api/FinancialsFixedFee/Delete/V1?fixedFeeId={financialsFixedFee.Id}&clientId={ClientId}") }
            };

            // Show does not wait for the dialog to close, so the method returns a completed task
            // at once.
            _dialogService.Show<FADialog>("Are you sure?", parameters);

            return Task.CompletedTask;
        }

        private Task OpenAddFixedFeeDialog()
        {
            DialogParameters parameters = new()
            {
                { "DialogContent", AddFixedFeeDialogContent() }
            };

            _dialogService.Show<FADialog>("Add fixed fee", parameters);

            return Task.CompletedTask;
        }

        private Task OpenAddYearDialog()
        {
            DialogParameters parameters = new()
            {
                { "DialogContent", AddYearDialog() }
            };

            _dialogService.Show<FADialog>("Add year", parameters);

            return Task.CompletedTask;
        }
    }
}
