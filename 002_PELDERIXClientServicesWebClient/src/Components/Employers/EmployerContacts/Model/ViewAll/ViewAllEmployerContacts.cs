/*
 * Wraps one page of an employer's contacts from the ViewAll endpoint; EmployerContacts fills the
 * table rows and TotalCount the table's total item count.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerContacts.Model.View;
using System.Collections.Generic;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerContacts.Model.ViewAll;

public class ViewAllEmployerContacts
{
    public class Response
    {
        public int? ContactId { get; set; }
        public int? EmployerId { get; set; }
        public int? Page { get; set; }
        public IEnumerable<ViewEmployerContact.Response> EmployerContacts { get; set; }
        public int TotalCount { get; set; }
    }
}
