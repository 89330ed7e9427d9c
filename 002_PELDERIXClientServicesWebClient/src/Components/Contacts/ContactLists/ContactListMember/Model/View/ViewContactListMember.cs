/*
 * Response shape for one contact list membership: its ids, the nested contact and the email
 * recipient type resolved from its numeric id.
 */
using PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Components.Contacts.ContactLists.ContactListMember.Model.View;

public class ViewContactListMember
{
    public class Response
    {
        public int Id { get; set; }
        public int ContactListId { get; set; }
        public int ContactId { get; set; }
        public int EmailRecipientTypeId { get; set; }
        /// <summary>
        /// Recomputed on each read from EmailRecipientTypeId through Enumeration.FromValue, with no
        /// cached value.
        /// </summary>
        public EmailRecipientType EmailRecipientType =>
            Enumeration.FromValue<EmailRecipientType>(EmailRecipientTypeId);
        public virtual ViewContact.Response Contact { get; set; } = null!;
    }
}
