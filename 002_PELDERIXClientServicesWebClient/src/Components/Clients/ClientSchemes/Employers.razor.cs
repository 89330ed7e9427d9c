/*
 * Code-behind for a Blazor page that lists the employer schemes linked to one scheme, with
 * server-side paging. ServerReload builds a paged API request from the table state and SchemeId
 * and maps the reply into table rows. Buttons open an add dialog or navigate to an employer's
 * page. ReloadTable refreshes the listing through the stored table reference.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.HttpClients;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes;

[Authorize(Policy = "IsEnabled")]
public partial class Employers : ComponentBase
{
    [Inject]
    AuthClient authClient { get; set; }

    [Inject]
    NavigationManager _navigationManager { get; set; }

    [Inject]
    IDialogService DialogService { get; set; }

    /// <summary>
    /// ReloadTable calls Reload on this, so it must be bound before ReloadTable runs.
    /// </summary>
    private PELDERIX.Components.FAServerTable<PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.View.Model.View.ViewEmployerScheme.Response> table;

    [Parameter]
    public int SchemeId { get; set; }

    [Parameter]
    public IDialogReference DialogRef { get; set; }

    private bool _showTableLoading = true;
    private async Task<TableData<ViewEmployerScheme.Response>> ServerReload(TableState state)
    {
        _showTableLoading = true;

        // Paging comes straight from the table state; for example, scheme 5, page 2 and size 10
        // give ?schemeId=5&page=2&pageSize=10.
        string api_url = $"api/EmployerScheme/ViewAll/ByScheme/V1?schemeId={SchemeId}&page={state.Page}&pageSize={state.PageSize}";

        var response = await authClient.GetFromJsonAsync<ViewAllEmployerSchemes.Response>(api_url);

        _showTableLoading = false;

        // A null reply shows an empty table with a total of zero.
        if (response is null)
        {
            return new TableData<ViewEmployerScheme.Response>() { TotalItems = 0, Items = Enumerable.Empty<ViewEmployerScheme.Response>() };
        }

        // Sorting by employer name applies only within the returned page, while TotalCount drives
        // the pager.
        return new TableData<ViewEmployerScheme.Response>() { TotalItems = response.TotalCount, Items = response.EmployerSchemes.OrderBy(x => x.Employer.Name) };
    }

    private Task OpenCreateEmployerSchemeDialog()
    {
        DialogParameters dialogParameters = new DialogParameters
        {
            ["DialogContent"] = ViewCreateEmployerScheme(),
        };
        // This replaces any DialogRef value the parent passed in.
        DialogRef = DialogService.Show<PELDERIX.Components.FADialog>("Add employer scheme", parameters: dialogParameters);
        return Task.CompletedTask;
    }

    private void NavigateTo(int employerId)
    {
        _navigationManager.NavigateTo($"/Employers/{employerId}");
    }

    public Task ReloadTable()
    {
        table.Reload();
        return Task.CompletedTask;
    }
}
