/*
 * Holds one employer-scheme link as deserialized from the API: both ids plus the full scheme and
 * employer records. The list table reads SchemeId and Scheme.Name.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.View.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.View.Model.View;

public class ViewEmployerScheme
{
    public class Response
    {
        public int SchemeId { get; set; }

        public ViewScheme.Response Scheme { get; set; } = null!;

        public int EmployerId { get; set; }

        public ViewEmployer.Response Employer { get; set; } = null!;
    }
}
