/*
 * Request naming an existing membership by Id, with the list, contact and email recipient type to
 * store.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Contacts.ContactLists.ContactListMember.Model.Edit;

public class EditContactListMember
{
    public class Request
    {
        public int Id { get; set; }
        public int ContactListId { get; set; }
        public int ContactId { get; set; }
        public int EmailRecipientTypeId { get; set; }
    }
}
