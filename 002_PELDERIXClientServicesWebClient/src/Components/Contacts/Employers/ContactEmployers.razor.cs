/*
 * Shows the employers linked to one contact in a server-paged table and opens dialogs for adding
 * an employer link or confirming removal of one. The table calls ServerReload for each page, which
 * fetches that page through the auth client and records the page's employer ids. Whether the user
 * may only view their own records is read once at initialisation.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

using PELDERIX.Components;
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.ClientServices.Web.Client.Components.ConfirmationDeleteDialog;

namespace PELDERIX.ClientServices.Web.Client.Components.Contacts.Employers;

[Authorize(Policy = "IsEnabled")]
public partial class ContactEmployers
{
    [Parameter]
    public int ContactId { get; set; }
    [Inject]
    private IDialogService _dialogService { get; set; } = null!;
    public IDialogReference DialogRef = null!;
    [Inject]
    private AuthClient _authClient { get; set; } = null!;
    [Inject]
    private NavigationManager _navigationManager { get; set; } = null!;
    [Inject]
    private ICurrentUserService _currentUser { get; set; } = null!;
    private IEnumerable<int> employerIds = null!;
    private FAServerTable<ViewEmployer.Response> _table = null!;
    private IEnumerable<int> _employerIds = null!;
    private bool _isViewOwn;
    private bool _showTableLoading = true;

    protected override void OnInitialized()
    {
        _isViewOwn = _currentUser.IsViewOwn();
    }

    /// <summary>
    /// Builds the query from the table's state, so page 2 at size 10 requests
    /// page=2&amp;pageSize=10 for ContactId; the loading flag is cleared on both the data and the
    /// null-response paths.
    /// </summary>
    private async Task<TableData<ViewEmployer.Response>> ServerReload(TableState state)
    {
        _showTableLoading = true;
        var uri = $"api/EmployerContact/ViewAll/ByContact/V1?contactId={ContactId}&page={state.Page}&pageSize={state.PageSize}";
        var employersByContact = await _authClient.GetFromJsonAsync<ViewAllEmployers.Response>(uri);

        if (employersByContact != null)
        {
            // Holds only the ids on the current page; Select is lazy, so it is re-evaluated each
            // time it is enumerated.
            _employerIds = employersByContact.Employers.Select(x => x.Id);
            _showTableLoading = false;
            return new TableData<ViewEmployer.Response>
            {
                TotalItems = employersByContact.TotalCount,
                Items = employersByContact.Employers.OrderBy(x => x.Name),
            };
        }
        // A null response yields an empty table with TotalItems 0 rather than an error.
        _showTableLoading = false;
        return new TableData<ViewEmployer.Response>
        {
            TotalItems = 0,
            Items = new List<ViewEmployer.Response>()
        };
    }
    public Task ReloadTable()
    {
        // _table must already be set or this throws; Reload is started without being awaited.
        _table.Reload();
        return Task.CompletedTask;
    }

    private void NavigateTo(int employerId)
    {
        _navigationManager.NavigateTo($"/Employers/{employerId}");
    }

    private Task OpenAddEmployerContactDialog()
    {
        var dialogParams = new DialogParameters
        {
            ["DialogContent"] = ViewAddEmployerContact()
        };
        _dialogService.Show<FADialog>("Add to contact", dialogParams);
        return Task.CompletedTask;
    }

    private Task OpenAreYouSureFormDialog(int employerId)
    {
        var dialogParams = new DialogParameters
        {
            ["DialogContent"] = DeleteDialogPopupContent($"api/EmployerContact/Delete/V1?employerId={employerId}&contactId={ContactId}")
        };
        _dialogService.Show<FADialog>("Are you sure?", dialogParams);
        return Task.CompletedTask;
    }
}
