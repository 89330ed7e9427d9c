/*
 * Form model for creating a client. It holds the entered ids and text along with the choices the
 * form offers. Statuses, offices and sources are read from Enumeration.GetAll each time, while the
 * referrer lists and the chosen referrer objects are set from outside. Regenerate builds the
 * request to send.
 */
using PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.Create.Model;

public class CreateClient
{
    public class Request
    {
        public string IrisCode { get; set; }
        public string Name { get; set; }

        public int ClientStatusId { get; set; }
        public IEnumerable<ClientStatus> ClientStatuses => Enumeration
            .GetAll<ClientStatus>();

        public int OfficeId { get; set; }
        public IEnumerable<Office> Offices => Enumeration
            .GetAll<Office>();

        public int? IndividualReferrerId { get; set; }
        public ViewContact.Response? IndividualReferrer { get; set; }
        public IEnumerable<ViewContact.Response>? IndividualReferrers { get; set; }

        public int? FirmReferrerId { get; set; }
        public ViewEmployer.Response? FirmReferrer { get; set; }
        public IEnumerable<ViewEmployer.Response>? FirmReferrers { get; set; }

        public int SourceId { get; set; }
        public string? Notes { get; set; }
        public IEnumerable<Source> Sources => Enumeration.GetAll<Source>();

        /// <summary>
        /// Copies only the ids and text into a new request, leaving out the lookup lists and the
        /// chosen referrer objects.
        /// </summary>
        public Request Regenerate()
        {
            var request = new Request()
            {
                IrisCode = IrisCode,
                Name = Name,
                ClientStatusId = ClientStatusId,
                OfficeId = OfficeId,
                IndividualReferrerId = IndividualReferrerId,
                FirmReferrerId = FirmReferrerId,
                SourceId = SourceId,
                Notes = Notes
            };

            // A referrer id of 0 is sent as null so that no referrer is recorded; for example,
            // FirmReferrerId 0 becomes null, 12 stays 12, and null stays null.
            if (IndividualReferrerId == 0) request.IndividualReferrerId = null;
            if (FirmReferrerId == 0) request.FirmReferrerId = null;

            return request;
        }
    }
}
