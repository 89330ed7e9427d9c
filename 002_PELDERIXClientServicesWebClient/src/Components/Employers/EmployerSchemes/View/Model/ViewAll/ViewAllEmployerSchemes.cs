/*
 * Shapes one page of the employer-scheme list reply. EmployerSchemes holds that page's rows and
 * TotalCount the overall count the table uses for paging.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.View.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.View.Model.ViewAll;

public class ViewAllEmployerSchemes
{
    public class Response
    {
        public int? SchemeId { get; set; }

        public int? EmployerId { get; set; }

        public int? Page { get; set; }

        public IEnumerable<ViewEmployerScheme.Response> EmployerSchemes { get; set; } = null!;

        public int TotalCount { get; set; }
    }
}
