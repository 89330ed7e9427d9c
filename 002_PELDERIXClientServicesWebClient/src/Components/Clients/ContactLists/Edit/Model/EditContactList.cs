/*
 * Request body that the edit dialog both reads from and posts back to the contact-list edit
 * endpoint.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.Edit.Model;

public class EditContactList
{
    public class Request
    {
        public int Id { get; set; }

        public int ClientId { get; set; }

        public string Name { get; set; }

        public bool IsInvoiceChaseContactList { get; set; }

        public bool IsInvoiceSendContactList { get; set; }
    }
}
