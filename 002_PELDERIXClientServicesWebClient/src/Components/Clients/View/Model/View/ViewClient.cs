/*
 * Holds one client's data for a view screen. Status, office and source are stored as integer ids,
 * and each get turns the id into an enumeration value through Enumeration.FromValue, so callers
 * set only the ids. Referrers come as optional nested contact and employer responses alongside
 * their ids.
 */
using PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.View.Model.View
{
    public class ViewClient
    {
        public class Response
        {
            public int Id { get; set; }
            public string IrisCode { get; set; }
            public string Name { get; set; }
            public int ClientStatusId { get; set; }
            /// <summary>
            /// This is computed on every get from ClientStatusId and has no setter, so changing the
            /// status means setting the id.
            /// </summary>
            public ClientStatus ClientStatus { get { return Enumeration.FromValue<ClientStatus>(ClientStatusId); } }
            public int OfficeId { get; set; }
            public Office Office { get { return Enumeration.FromValue<Office>(OfficeId); } }
            /// <summary>
            /// The referrer id and the referrer object are separate properties, and nothing here
            /// keeps them in step.
            /// </summary>
            public int? IndividualReferrerId { get; set; }
            public ViewContact.Response? IndividualReferrer { get; set; }
            public int? FirmReferrerId { get; set; }
            public ViewEmployer.Response? FirmReferrer { get; set; }
            public int SourceId { get; set; }
            public Source Source { get { return Enumeration.FromValue<Source>(SourceId); } }
            public bool IsConflict { get; set; }
            public int? ClientSchemesCount { get; set; }
            public int? ClientEmployersCount { get; set; }
            public bool IsVerified { get; set; }
            public string? Notes { get; set; }
            public string? OtherServiceName { get; set; }
        }
    }
}
