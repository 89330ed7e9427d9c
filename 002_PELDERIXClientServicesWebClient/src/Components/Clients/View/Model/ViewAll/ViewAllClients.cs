/*
 * Carries a list of client view responses together with the filter values it was requested with,
 * extending the shared table request type.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.View.Model.View;
using PELDERIX.Library.Extensions.CustomMudBlazor.Requests;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.View.Model.ViewAll
{
    public class ViewAllClients
    {
        public class Response : BaseTableRequest
        {
            public string? SearchTerm { get; set; }
            public int? ClientStatusId { get; set; }
            public int? OfficeId { get; set; }
            public IEnumerable<View.ViewClient.Response>? Clients { get; set; }
            /// <summary>
            /// TotalCount is set on its own and is not derived from the Clients sequence.
            /// </summary>
            public int TotalCount { get; set; }
            public bool ShowMyClientsOnly { get; set; }
            public int? ContactId { get; set; }
        }
    }
}
