/*
 * Gives the shape of the GDPR view response: the client id, two optional contact lists with their
 * ids, and a non-standard notification flag and its details.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Clients.GDPR.View.Model;

public class ViewGDPR
{
    public ViewGDPR() { }
    public class Response
    {
        public int ClientId { get; set; }

        public int? SubProcessorContactListId { get; set; }
        public ContactLists.View.Model.View.ViewContactList.Response SubProcessorContactList { get; set; }

        public bool NonStandardSubProcessorNotification { get; set; }

        public int? BreachNotificationContactListId { get; set; }
        public ContactLists.View.Model.View.ViewContactList.Response BreachNotificationContactList { get; set; }
        /// <summary>
        /// A ClientId of 0, the default when no id was deserialized, counts as an empty response.
        /// </summary>
        public bool ResponseIsEmpty => ClientId == 0;

        public string? NonStandardDetails { get; set; }
    }
}
