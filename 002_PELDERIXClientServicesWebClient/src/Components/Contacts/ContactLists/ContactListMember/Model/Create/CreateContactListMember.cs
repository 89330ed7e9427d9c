/*
 * Request body that adds one contact to a contact list with an email recipient type, and
 * Regenerate returns a new Request holding the same three values.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Contacts.ContactLists.ContactListMember.Model.Create;

public class CreateContactListMember
{
    public class Request
    {
        public int ContactListId { get; set; }
        public int ContactId { get; set; }
        public int EmailRecipientTypeId { get; set; }

        public Request Regenerate()
        {
            // All three values are ints, so changing the copy never affects the original.
            return new Request()
            {
                ContactListId = this.ContactListId,
                ContactId = this.ContactId,
                EmailRecipientTypeId = this.EmailRecipientTypeId
            };
        }
    }
}
