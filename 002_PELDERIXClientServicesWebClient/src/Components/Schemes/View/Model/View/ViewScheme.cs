/*
 * Holds the scheme details returned for the scheme view. The two enum-typed properties are
 * computed on every read from their stored integer ids, so only the ids need setting.
 */
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.View.Model.View;

public class ViewScheme
{
    public class Response
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int PSRNumber { get; set; }
        public int SchemeTypeId { get; set; } 
        /// <summary>
        /// Only SchemeTypeId is settable, so changing it changes what this returns on the next
        /// read.
        /// </summary>
        public SchemeType SchemeType => Enumeration.FromValue<SchemeType>(SchemeTypeId);
        public bool CanBeDeleted { get; set; }
        public string VerificationNotes { get; set; }
        public DateTime? DateLastVerified { get; set; }
        public int PrimaryMeansOfVerificationId { get; set; }
        public PrimaryMeansOfVerification PrimaryMeansOfVerification => Enumeration.FromValue<PrimaryMeansOfVerification>(PrimaryMeansOfVerificationId);
        public string CompendiaCode { get; set; }
        public bool ContractedOut { get; set; }
    }
}
