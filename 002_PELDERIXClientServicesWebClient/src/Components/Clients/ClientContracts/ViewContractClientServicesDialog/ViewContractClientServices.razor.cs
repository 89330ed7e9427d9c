/*
 * Lists the contracts of one service in a dialog table. ServerData asks the contracts API for that
 * service's contracts and maps each to the nested ClientContract row type. It then re-sorts the
 * returned page on the client. UpdateTable reloads through the table reference, and Close
 * dismisses the dialog.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientContracts.Model.Get;
using PELDERIX.ClientServices.Web.Client.Components.Clients.Shared;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.ClientServices.Web.Client.Utils.Helpers;
using PELDERIX.Components;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientContracts.ViewContractClientServicesDialog;

public partial class ViewContractClientServices
{
    public required GetContractServices.Service Service { get; set; }

    private async Task<TableData<ClientContract?>> ServerData(TableState state)
    {
        GetClientContracts.Response? result = await ClientContractApiService.GetClientContracts(new GetClientContracts.Request()
        {
            PageSize = state.PageSize,
            PageNumber = state.Page + 1,
            ServiceId = Service.ServiceId,
            SortField = "CommencementDate",
            SortDirection = "DESC"
        });

        // Re-sorts the page on the client: newest commencement date first, then ascending contract
        // number. For example, two contracts starting on the same date and numbered 12 and 7 show
        // as 7 then 12. DateTime.Parse throws on a commencement date it cannot parse. A null
        // response gives an empty list.
        return new TableData<ClientContract?>
        {
            TotalItems = result?.RecordCount ?? 0,
            Items = result?.ClientContracts.Select(x => new ClientContract()
                {
                    ApplicablePlacements = x.ApplicablePlacements,
                    SchoolYear = x.SchoolYear,
                    ContractEndDate = x.ContractEndDate,
                    ContractStatus = x.ContractStatus,
                    ContractNumber = x.ContractNumber,
                    ContractEndReason = x.ContractEndReason,
                    CommencementDate = x.CommencementDate,
                    ManuallyEnded = x.ManuallyEnded
                })
                .OrderByDescending(x => DateTime.Parse(x.CommencementDate))
                .ThenBy(x => x.ContractNumber)
                .ToList() ?? []
        };
    }

    private FAServerTable<ClientContract?>? _table;

    private async Task UpdateTable()
    {
        if (_table is not null)
            await _table.UpdateTable();
    }

    private void Close() => DialogHelper.Close(MudDialog);

    /// <summary>
    /// Row type with only the fields the table shows. CommencementDate is required because the sort
    /// parses it.
    /// </summary>
    public class ClientContract
    {
        public int? ApplicablePlacements { get; set; }
        public string? SchoolYear { get; set; }
        public string? ContractEndDate { get; set; }
        public string? ContractStatus { get; set; }
        public int ContractNumber { get; set; }
        public string? ContractEndReason { get; set; }
        public required string CommencementDate { get; set; }
        public bool? ManuallyEnded { get; set; }
    }
}
