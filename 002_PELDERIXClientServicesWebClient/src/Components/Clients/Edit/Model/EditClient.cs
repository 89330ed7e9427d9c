using PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.Edit.Model
{
    public class EditClient
    {
        public class Request
        {
            public int Id { get; set; }
            public string IrisCode { get; set; }
            public string Name { get; set; }
            public int ClientStatusId { get; set; }
            public int OfficeId { get; set; }
            public int? IndividualReferrerId { get; set; }
            public ViewContact.Response? IndividualReferrer { get; set; } // Need this for retaining the referrer name in the frontend encase an option hasn't been selected
            public IEnumerable<ViewContact.Response> IndividualReferrers { get; set; } // Need this for retaining the referrer name in the frontend encase an option hasn't been selected
            public int? FirmReferrerId { get; set; }
            public ViewEmployer.Response? FirmReferrer { get; set; } // Need this for retaining the referrer name in the frontend encase an option hasn't been selected
            public IEnumerable<ViewEmployer.Response> FirmReferrers { get; set; } // Need this for retaining the referrer name in the frontend encase an option hasn't been selected
            public int SourceId { get; set; }
            public string? Notes { get; set; }
            public bool IsVerified { get; set; }
            public bool CanBeVerfified { get; set; } // Does the client have all the relevant data to be verified

            /// <summary>
            /// Builds a copy holding only the scalar fields. The referrer objects and referrer
            /// lists are not copied, so they are null on the result; the display names exist only
            /// on the original.
            /// </summary>
            public Request Regenerate()
            {
                var request = new Request()
                {
                    Id = this.Id,
                    IrisCode = this.IrisCode,
                    Name = this.Name,
                    ClientStatusId = this.ClientStatusId,
                    OfficeId = this.OfficeId,
                    IndividualReferrerId = this.IndividualReferrerId,
                    FirmReferrerId = this.FirmReferrerId,
                    SourceId = this.SourceId,
                    IsVerified = this.IsVerified,
                    CanBeVerfified = this.CanBeVerfified,
                    Notes = this.Notes
                };

                // A referrer id of 0 means no option was picked, and the copy carries null
                // instead, so 0 never goes out as an id. Example: 0 becomes null, 5 stays 5.
                if (this.IndividualReferrerId == 0)
                    request.IndividualReferrerId = null;

                // Same rule as the individual referrer: 0 becomes null.
                if (this.FirmReferrerId == 0)
                    request.FirmReferrerId = null;

                return request;
            }
        }
    }
}
