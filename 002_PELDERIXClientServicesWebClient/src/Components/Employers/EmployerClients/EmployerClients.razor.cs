/*
 * Shows a given employer's clients in a table that is paged on the server. When the table reloads,
 * it turns its paging state into a request that carries the employer id and the current search
 * term. The employer type then chooses which of two endpoints the request goes to. Searching
 * stores the new term and reloads the table, so the next request uses it.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientEmployers.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientEmployers.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.Components;
using PELDERIX.Library.Extensions.CustomMudBlazor.Requests;
using PELDERIX.Library.Extensions.CustomMudBlazor.Table;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System.Net.Http.Json;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerClients;

[Authorize(Policy = "IsEnabled")]
public partial class EmployerClients : ComponentBase
{
    #region Dependency Injection

    [Inject] private AuthClient authClient { get; set; } = default!;
    [Inject] private NavigationManager _navigationManager { get; set; } = default!;

    #endregion Dependency Injection

    #region Parameters

    [Parameter] public int EmployerId { get; set; }

    [Parameter] public EmployerType EmployerType { get; set; }

    #endregion Parameters

    #region Blazor Component Elements

    private FAServerTable<ViewClientEmployer.Response> _table = default!;

    #endregion Blazor Component Elements

    #region Variables

    private string _searchTerm = "";

    #endregion Variables

    #region OnClick Events

    private async Task<TableData<ViewClientEmployer.Response>> ServerReloadAsync(MudBlazor.TableState state)
    {
        var request = state.ToRequest<ViewAllClientEmployers.Response>();
        request.EmployerId = EmployerId;
        request.SearchTerm = _searchTerm;

        // Only a trustee employer, matched by its Value, uses the trustee scheme endpoint; every
        // other type uses the combined clients endpoint.
        var url = EmployerType.Value == EmployerType.TRUSTEE.Value ? "api/Employer/ViewAll/EmployerTrusteeSchemeClients/V1" : "api/Employer/ViewAll/EmployerClientsAndEmployerSchemeClients/V1";
        var response = await authClient.GetFromJsonAsync<ViewAllClientEmployers.Response>(url, (IBaseRequest)request);

        // A null response becomes an empty page with a total of zero, so the table shows no rows.
        return response switch
        {
            null => new TableData<ViewClientEmployer.Response>() { TotalItems = 0, Items = Enumerable.Empty<ViewClientEmployer.Response>() },
            _ => new TableData<ViewClientEmployer.Response>() { TotalItems = response.TotalCount, Items = response.ClientEmployers }
        };
    }

    private async Task OnSearchAsync(string value)
    {
        // The term must be stored before the reload, because ServerReloadAsync reads _searchTerm
        // while it builds the request.
        _searchTerm = value;
        await ReloadTable();
    }

    #endregion OnClick Events

    #region Privates

    public Task ReloadTable()
    {
        // The reload is started without awaiting it, and a completed task is returned at once.
        _table.Reload();
        return Task.CompletedTask;
    }

    private void NavigateTo(int contactId)
    {
        _navigationManager.NavigateTo($"/Clients/{contactId}");
    }

    #endregion Privates
}
