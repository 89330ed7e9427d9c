/*
 * Carries one page of client-scheme links, with optional client, scheme and page values and the
 * total count of matching links.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes.Model.ViewAll
{
    public class ViewAllClientSchemes
    {
        public class Response
        {
            public int? ClientId { get; set; }
            public int? SchemeId { get; set; }
            public int? Page { get; set; }
            public IEnumerable<ViewClientScheme.Response>? ClientSchemes { get; set; }
            /// <summary>
            /// Unlike the nullable members above, this is a plain int, so it reads 0 when not set.
            /// </summary>
            public int TotalCount { get; set; }
        }
    }
}
