/*
 * Response shape for a page of contact list memberships, with optional recipient type, contact and
 * page values beside the items and a total count.
 */
using PELDERIX.ClientServices.Web.Client.Components.Contacts.ContactLists.ContactListMember.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Contacts.ContactLists.ContactListMember.Model.ViewAll;

public class ViewAllContactListMembers
{
    public class Response
    {
        public int? EmailRecipientTypeIdFilter { get; set; }
        public int? ContactIdFilter { get; set; }
        public int? Page { get; set; }
        /// <summary>
        /// Declared non-null with null!, so it depends on deserialization to fill it, and a reply
        /// without this property leaves it null.
        /// </summary>
        public IEnumerable<ViewContactListMember.Response> ContactListMembers { get; set; } = null!;
        public int TotalCount { get; set; }
    }
}
