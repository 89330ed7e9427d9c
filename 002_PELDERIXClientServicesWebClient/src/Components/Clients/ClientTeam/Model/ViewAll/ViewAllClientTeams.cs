/*
 * One page of team member rows together with TotalCount, the number of rows over all pages, which
 * the table uses for its total.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientTeam.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientTeam.Model.ViewAll
{
    public class ViewAllClientTeams
    {
        public class Response
        {
            public IEnumerable<ViewClientTeam.Response> ClientTeams { get; set; }
            public int TotalCount { get; set; }
        }
    }
}
