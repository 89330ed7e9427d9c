/*
 * Request is the scheme shape that the edit dialog reads from the GET response and posts back, and
 * Regenerate produces a fresh copy of it for sending.
 */
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.Library.Abstracts;
using System;

namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.Edit.Model;

public class EditScheme
{
    public class Request
    {
        public int Id { get; set; }
        public string? Name { get; set; }
        public int PSRNumber { get; set; }
        public string? VerificationNotes { get; set; }
        public DateTime? DateLastVerified { get; set; }
        public int SchemeTypeId { get; set; }
        public int PrimaryMeansOfVerificationId { get; set; }
        /// <summary>
        /// Excluded from JSON; it is looked up from PrimaryMeansOfVerificationId on every read.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public PrimaryMeansOfVerification PrimaryMeansOfVerification => Enumeration.FromValue<PrimaryMeansOfVerification>(PrimaryMeansOfVerificationId);
        public string? CompendiaCode { get; set; }
        public bool ContractedOut { get; set; }

        /// <summary>
        /// Copies every settable property into a new instance; the ignored lookup follows from the
        /// copied id.
        /// </summary>
        public Request Regenerate()
            => new Request()
            {
                Id = Id,
                Name = Name,
                PSRNumber = PSRNumber,
                VerificationNotes = VerificationNotes,
                DateLastVerified = DateLastVerified,
                SchemeTypeId = SchemeTypeId,
                PrimaryMeansOfVerificationId = PrimaryMeansOfVerificationId,
                CompendiaCode = CompendiaCode,
                ContractedOut = ContractedOut
            };
    }
}
