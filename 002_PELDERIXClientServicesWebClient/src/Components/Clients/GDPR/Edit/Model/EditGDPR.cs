/*
 * Holds one client's GDPR notice settings, with the selectable ContactLists, as read from the edit
 * endpoint. Regenerate trims this into the body that is posted back.
 */
using ViewContactList = PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.View.ViewContactList;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.GDPR.Edit.Model;

public class EditGDPR
{
    public class Request
    {
        public int ClientId { get; set; }
        public int? SubProcessorContactListId { get; set; }
        public bool NonStandardSubProcessorNotification { get; set; }
        public int? BreachNotificationContactListId { get; set; }
        public IEnumerable<ViewContactList.Response> ContactLists { get; set; }
        public string? NonStandardDetails { get; set; }

        /// <summary>
        /// Copies every field except ContactLists, which stays null in the copy, so the posted body
        /// carries only the chosen settings.
        /// </summary>
        public Request Regenerate()
        {
            return new Request
            {
                ClientId = this.ClientId,
                SubProcessorContactListId = this.SubProcessorContactListId,
                NonStandardSubProcessorNotification = this.NonStandardSubProcessorNotification,
                BreachNotificationContactListId = this.BreachNotificationContactListId,
                NonStandardDetails = this.NonStandardDetails
            };
        }
    }
}
