
/*
 * Response body of the audit ViewAll endpoint: one page of log entries plus the total count used
 * for paging.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.AuditTrail.Model.ViewAll
{
    public class ViewAllLogs
    {
        public class Response
        {
            public int? Page { get; set; }
            public IEnumerable<Model.View.ViewLog.Response> Logs { get; set; } = null!;
            public int TotalCount { get; set; }
        }
    }
}
