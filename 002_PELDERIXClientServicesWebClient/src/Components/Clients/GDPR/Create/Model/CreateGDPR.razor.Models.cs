/*
 * Carries the GDPR form data in both directions. The GET fills it, including the contact lists
 * used to build the selects, and the component edits it through bindings. Before posting,
 * Regenerate copies every field except ContactLists into a fresh Request, so the option lists are
 * left out of the request body.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.GDPR.Create.Model;

public class CreateGDPR
{
    public class Request
    {
        /// <summary>
        /// Sets only ClientId. The other properties keep their defaults: null ids, false flag, null
        /// lists and details.
        /// </summary>
        public Request(int clientId)
        {
            ClientId = clientId;
        }

        public Request()
        {
        }

        public int ClientId { get; set; }
        
        public int? SubProcessorContactListId { get; set; }
        
        public bool NonStandardSubProcessorNotification { get; set; }

        public int? BreachNotificationContactListId { get; set; }

        /// <summary>
        /// Has no initializer, so it stays null until set. The component shows its loading state
        /// while it is null.
        /// </summary>
        public IEnumerable<ViewContactList.Response> ContactLists { get; set; }
        
        public string? NonStandardDetails { get; set; }

        /// <summary>
        /// Returns a new instance with ContactLists left null, so later edits to this object do not
        /// change the copy being posted.
        /// </summary>
        public Request Regenerate()
        {
            return new Request
            {
                ClientId = ClientId,
                SubProcessorContactListId = SubProcessorContactListId,
                NonStandardSubProcessorNotification = NonStandardSubProcessorNotification,
                BreachNotificationContactListId = BreachNotificationContactListId,
                NonStandardDetails = NonStandardDetails
            };
        }
    }
}
