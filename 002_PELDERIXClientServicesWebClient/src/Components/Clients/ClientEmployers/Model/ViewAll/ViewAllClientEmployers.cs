/*
 * Carries one page of client-employer links with the total count used for paging, along with
 * optional client, employer and search-term filters. It also inherits whatever fields
 * BaseTableRequest declares.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientEmployers.Model.View;
using PELDERIX.Library.Extensions.CustomMudBlazor.Requests;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientEmployers.Model.ViewAll;

public class ViewAllClientEmployers
{
    public class Response : BaseTableRequest
    {
        public int? ClientId { get; set; }
        public int? EmployerId { get; set; }
        public IEnumerable<ViewClientEmployer.Response> ClientEmployers { get; set; }
        public int TotalCount { get; set; }
        public string? SearchTerm { get; set; }
    }
}
