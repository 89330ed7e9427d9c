
/*
 * Response body listing one page of contracts for a client, with the page number and the total
 * count used for paging.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientContracts.Model.ViewAllByClient
{
    public class ViewAllContractsByClient
    {
        public class Response
            {
            public int ClientId { get; set; }
            public int? Page { get; set; }
            public IEnumerable<PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Model.View.ViewContract.Response> Contracts { get; set; } = null!;
            public int TotalCount { get; set; }
        }
    }
}
