/*
 * Shape of the create request: the owning client id, the list name, and two flags for invoice
 * sending and chasing.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.Create.Model;

public class CreateContactList
{  
    public CreateContactList() { }

    public class Request
    {
        public int ClientId { get; set; }
        public string Name { get; set; } = default!;
        public bool IsInvoiceChaseContactList { get; set; }
        public bool IsInvoiceSendContactList { get; set; }
    }
}
