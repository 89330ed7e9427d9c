/*
 * Paged list result: the employer filter and page number, the rows for that page, and the total
 * row count across all pages.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Employers.RelatedEmployers.View.Model.ViewAll;

public class ViewAllRelatedEmployers
{
    public class Response
    {
        public int? EmployerIdFilter { get; set; }
        public int? Page { get; set; }
        public IEnumerable<PELDERIX.ClientServices.Web.Client.Components.Employers.RelatedEmployers.View.Model.View.ViewRelatedEmployer.Response> RelatedEmployers { get; set; }
        public int TotalCount { get; set; }
    }
}
