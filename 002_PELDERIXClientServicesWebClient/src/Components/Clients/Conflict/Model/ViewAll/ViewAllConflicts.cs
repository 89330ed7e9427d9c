/*
 * Holds one page of conflicts from the ViewAll endpoint: Conflicts fills the table rows and
 * TotalCount sets its total item count.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.Conflict.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.Conflict.Model.ViewAll
{
    public class ViewAllConflicts
    {
        public class Response
        {
            public string? SearchFilter { get; set; }
            public int? Page { get; set; }

            public IEnumerable<ViewConflict.Response> Conflicts { get; set; }
            public int TotalCount { get; set; }
        }
    }
}
