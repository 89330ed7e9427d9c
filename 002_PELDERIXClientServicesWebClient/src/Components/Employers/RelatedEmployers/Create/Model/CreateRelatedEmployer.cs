/*
 * A request model used both to send the ids and page for a create call and to receive paged filter
 * results through TotalCount and RelatedEmployers. Regenerate returns a new Request that copies
 * the scalar fields and leaves RelatedEmployers null.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.RelatedEmployers.View.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.RelatedEmployers.Create.Model;

public class CreateRelatedEmployer
{
    public class Request
    {
        public int EmployerId { get; set; }

        public int RelatedEmployerId { get; set; }

        public int TotalCount { get; set; }

        public int? Page { get; set; }

        public IEnumerable<ViewRelatedEmployer.Response>? RelatedEmployers { get; set; }

        public Request Regenerate()
        {
            return new Request
            {
                EmployerId = EmployerId, RelatedEmployerId = RelatedEmployerId, TotalCount = TotalCount, Page = Page
            };
        }
    }
}
