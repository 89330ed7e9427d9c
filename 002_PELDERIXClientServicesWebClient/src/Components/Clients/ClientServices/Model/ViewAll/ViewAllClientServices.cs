/*
 * Holds one page of client services from a list endpoint: ClientServices has the page's items,
 * TotalCount the full count, and ClientId, ServiceId and Page are nullable request values.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.View.Model;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Model.ViewAll;

public class ViewAllClientServices
{
    public class Response
    {
        public int? ClientId { get; init; }
        public int? ServiceId { get; init; }
        public int? Page { get; init; }
        public IEnumerable<ViewClientService.Response> ClientServices { get; set; } = default!;
        public int TotalCount { get; set; }
    }
}
