/*
 * Read model for one contact list, carrying its two invoice flags, a recipient type id, the owning
 * client's name and ClientIrisCode, plus ToDelete and an optional ContactListMemberId.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.View;



public class ViewContactList
{
    public class Response
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public bool IsInvoiceChaseContactList { get; set; }

        public bool IsInvoiceSendContactList { get; set; }

        public int ContactEmailRecipientTypeId { get; set; }

        public string ClientName { get; set; }
        public string ClientIrisCode { get; set; }

        public bool ToDelete { get; set; }
        public int? ContactListMemberId { get; set; }
    }
}
