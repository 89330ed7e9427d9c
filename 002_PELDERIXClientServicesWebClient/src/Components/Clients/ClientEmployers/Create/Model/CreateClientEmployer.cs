/*
 * One class serves as the filter request (search term, client, inherited paging), the filter reply
 * (`Employers`, `TotalCount`) and the create body (`ClientId`, `EmployerId`).
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View;
using PELDERIX.Library.Extensions.CustomMudBlazor.Requests;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientEmployers.Create.Model
{
    public class CreateClientEmployer
    {
        public class Request : BaseTableRequest
        {
            /// <summary>
            /// Starts as `null!`. The dialog sets it from `_searchTerm` before each filter call.
            /// </summary>
            public string SearchTerm { get; set; } = null!;
            public int ClientId { get; set; }
            public int EmployerId { get; set; }
            /// <summary>
            /// Filled only in replies from the filter endpoint and left `null!` on outgoing
            /// requests.
            /// </summary>
            public IEnumerable<ViewEmployer.Response> Employers { get; set; } = null!;
            public int TotalCount { get; set; }
        }
    }
}
