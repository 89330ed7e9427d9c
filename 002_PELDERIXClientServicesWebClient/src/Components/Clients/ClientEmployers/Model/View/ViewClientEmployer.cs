/*
 * Holds one client-employer link: the client and employer ids, an optional IRISCode and client
 * name, and the full employer view nested inside it.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientEmployers.Model.View;

public class ViewClientEmployer
{
    public class Response
    {
        public int ClientId { get; set; }
        public int EmployerId { get; set; }
        public string? IRISCode { get; set; }
        public string? ClientName { get; set; }
        public ViewEmployer.Response Employer { get; set; }
    }
}
