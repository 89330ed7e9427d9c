/*
 * Carries a filtered employer listing: the filter values and requested page alongside a sequence
 * of employer responses and a separate TotalCount.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.ViewAll;

public class ViewAllEmployers
{
    public class Response
    {
        public string? NameFilter { get; set; }
        public int? SectorIdFilter { get; set; }
        public int? EmployerTypeIdFilter { get; set; }
        /// <summary>
        /// Being non-nullable, this filter reads as DateTime.MinValue when never set.
        /// </summary>
        public DateTime CompanyYearEndFilter { get; set; }
        public string? CompanyNumberFilter { get; set; }
        public int? Page { get; set; }
        /// <summary>
        /// Stays null until a result list is assigned.
        /// </summary>
        public IEnumerable<View.ViewEmployer.Response>? Employers { get; set; } = null;
        public int TotalCount { get; set; }
    }
}
