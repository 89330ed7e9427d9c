/*
 * Defines one Request shape that serves both as the body posted to create an employer contact and
 * as the page payload the dialog's table reads through Contacts and TotalCount.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerContacts.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerContacts.Create.Model;

public class CreateEmployerContact
{
    public class Request
    {
        public int ContactId { get; set; }
        public int EmployerId { get; set; }
        public IEnumerable<ViewEmployerContact.Response>? Contacts { get; set; }
        public int TotalCount { get; set; }
        public int? Page { get; set; }

        /// <summary>
        /// Returns a fresh copy with ContactId, EmployerId, TotalCount and Page; Contacts is left
        /// null, so the posted request carries no contact list.
        /// </summary>
        public Request Regenerate()
        {
            return new Request
            {
                ContactId = ContactId,
                EmployerId = EmployerId,
                TotalCount = TotalCount,
                Page = Page
            };
        }
    }
}
