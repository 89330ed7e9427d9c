/*
 * Carries one page of trustees from the list endpoint, with optional scheme, contact and page
 * values echoed back.
 */
using PELDERIX.ClientServices.Web.Client.Components.Schemes.Trustees.View.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.Trustees.View.Model.ViewAll
{
    public class ViewAllTrustees
    {
        public class Response
        {
            public int? SchemeId { get; set; }
            public int? ContactId { get; set; }
            public int? Page { get; set; }
            public IEnumerable<ViewTrustee.Response> Trustees { get; set; }
            /// <summary>
            /// Total matching trustees across all pages, used as the table's item total.
            /// </summary>
            public int TotalCount { get; set; }
        }
    }
}
