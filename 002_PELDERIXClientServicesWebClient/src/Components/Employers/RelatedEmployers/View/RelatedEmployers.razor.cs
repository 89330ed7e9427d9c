/*
 * Blazor component that lists the employers related to one employer in a server-paged table, with
 * search, navigation, and create and delete dialogs. The table calls ServerReloadAsync with its
 * sort and page state. That method builds a query URL from EmployerId and the current search term,
 * then fetches one page through the authenticated HTTP client. Create and delete each open an
 * FADialog whose content is a render fragment hosting the child dialog. Each child is handed
 * ReloadTable as a callback so the table can refresh afterwards. Searching stores the term and
 * reloads, so every later fetch includes it.
 */
using PELDERIX.ClientServices.Web.Client.Components.ConfirmationDeleteDialog;
using PELDERIX.ClientServices.Web.Client.Components.Employers.RelatedEmployers.Create;
using PELDERIX.ClientServices.Web.Client.Components.Employers.RelatedEmployers.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Employers.RelatedEmployers.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.RelatedEmployers.View;

[Authorize(Policy = "IsEnabled")]
public partial class RelatedEmployers : ComponentBase
{
    [Inject] private AuthClient authClient { get; set; }

    [Inject] private IDialogService _dialogService { get; set; }

    [Inject] private NavigationManager _navigationManager { get; set; }

    [Inject] private ICurrentUserService _currentUser { get; set; }

    [Parameter] public int EmployerId { get; set; }

    private string _searchTerm = "";
    private bool _showTableLoading = true;

    private FAServerTable<ViewRelatedEmployer.Response> _table;
    private bool _isViewOwn;

    protected override void OnInitialized()
    {
        _isViewOwn = _currentUser.IsViewOwn();
    }


    /// <summary>
    /// The page number is sent as the table reports it. The search parameter is only appended when
    /// a term exists, and it is escaped so spaces or ampersands cannot break the query string.
    /// </summary>
    private async Task<TableData<ViewRelatedEmployer.Response>> ServerReloadAsync(TableState state)
    {
        _showTableLoading = true;
        var url =
            $"api/RelatedEmployer/ViewAll/ByEmployer/V1?employerId={EmployerId}&sortDirection={state.SortDirection}&sortLabel={state.SortLabel}&page={state.Page}";
        if (!string.IsNullOrEmpty(_searchTerm))
        {
            url = $"{url}&searchTerm={Uri.EscapeDataString(_searchTerm)}";
        }

        ViewAllRelatedEmployers.Response? response =
            await authClient.GetFromJsonAsync<ViewAllRelatedEmployers.Response>(url);

        _showTableLoading = false;

        // A null body becomes an empty page with a total of zero, so the table shows no rows
        // instead of failing.
        return response == null
            ? new TableData<ViewRelatedEmployer.Response> { TotalItems = 0, Items = Enumerable.Empty<ViewRelatedEmployer.Response>() }
            : new TableData<ViewRelatedEmployer.Response> { TotalItems = response.TotalCount, Items = response.RelatedEmployers };
    }

    private Task OpenCreateRelatedEmployerDialog()
    {
        var parameters = new DialogParameters { ["DialogContent"] = CreateRelatedEmployerContact() };
        _dialogService.Show<FADialog>("Create related employer", parameters);
        return Task.CompletedTask;
    }

    public Task ReloadTable()
    {
        _table.Reload();
        return Task.CompletedTask;
    }

    public RenderFragment CreateRelatedEmployerContact()
    {
        return __builder2 =>
        {
            __builder2.OpenComponent<CreateRelatedEmployerDialog>(0);
            // ReloadTable is passed as an EventCallback bound to this component, which lets the
            // create dialog refresh this table.
            __builder2.AddAttribute(1, "ReloadTable", EventCallback.Factory.Create(this, ReloadTable));
            __builder2.AddAttribute(2, "EmployerId", EmployerId);
            __builder2.CloseComponent();
        };
    }

    public RenderFragment DeleteDialogPopupContent(string uri)
    {
        return __builder2 =>
        {
            __builder2.OpenComponent<ConfirmationDeleteDialog.ConfirmationDeleteDialog>(0);
            __builder2.AddAttribute(1, "Uri", uri);
            __builder2.AddAttribute(2, "EventCallback", EventCallback.Factory.Create(this, ReloadTable));
            __builder2.CloseComponent();
        };
    }

    private async Task OnSearchAsync(string value)
    {
        // The term is stored before reloading because ServerReloadAsync reads this field rather
        // than taking the term as an argument.
        _searchTerm = value;
        await ReloadTable();
    }

    private void NavigateTo(int employerId)
    {
        _navigationManager.NavigateTo($"/Employers/{employerId}");
    }

    private Task OpenAreYouSureFormDialog(int relatedEmployerId)
    {
        // Both ids go into the delete URI, which is passed to the confirmation dialog as its Uri
        // parameter along with the reload callback.
        var parameters = new DialogParameters
        {
            ["DialogContent"] =
                DeleteDialogPopupContent(
                    $"api/RelatedEmployer/Delete/V1?employerId={EmployerId}&relatedEmployerId={relatedEmployerId}")
        };
        _dialogService.Show<FADialog>("Are you sure?", parameters);
        return Task.CompletedTask;
    }
}
