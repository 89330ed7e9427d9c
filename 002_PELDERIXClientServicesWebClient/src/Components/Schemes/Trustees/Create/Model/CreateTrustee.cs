/*
 * Request is both the model posted to create a trustee and the shape of the filtered contact page
 * read back from the server.
 */
using PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.Trustees.Create.Model;

public class CreateTrustee
{
    public class Request
    {
        public int SchemeId { get; set; }
        public int ContactId { get; set; }
        public IEnumerable<ViewContact.Response>? Contacts { get; set; }
        public int TotalCount { get; set; }
        public int? Page { get; set; }

        /// <summary>
        /// Copies every field except Contacts, so the posted body carries no contact list.
        /// </summary>
        public Request Regenerate()
        {
            return new Request
            {
                SchemeId = SchemeId,
                ContactId = ContactId,
                TotalCount = TotalCount,
                Page = Page
            };
        }
    }
}
