/*
 * Response shape for a paged scheme listing, which returns the filters and page used with that
 * page's schemes and the total count.
 */
using PELDERIX.ClientServices.Web.Client.Components.Schemes.View.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.View.Model.ViewAll
{
    public class ViewAllSchemes
    {
        public class Response
        {
            public string NameFilter { get; set; }
            public int? SchemeTypeIdFilter { get; set; }
            public int? Page { get; set; }
            public IEnumerable<ViewScheme.Response> Schemes { get; set; }
            public int TotalCount { get; set; }
        }
    }
}
