/*
 * Holds one employer's details, storing each lookup as an integer id and exposing computed
 * properties that turn those ids into Enumeration types through Enumeration.FromValue on every
 * read. The sub-sector is optional, so its lookup and display text stay null when no id is set.
 */
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View;
public class ViewEmployer
{
    public class Response
    {
        public int Id { get; set; }
        public string Name { get; set; } = null!;
        public int? SubSectorId { get; set; }
        public DateTime? CompanyYearEnd { get; set; }
        /// <summary>
        /// A null SubSectorId short-circuits to null, so FromValue is only called with a real id.
        /// </summary>
        public SubSector? SubSector => SubSectorId is null ? null : Enumeration.FromValue<SubSector>(SubSectorId.Value);
        /// <summary>
        /// A sub-sector with Code 10 and Name Farming displays as "(10) - Farming".
        /// </summary>
        public string? SubSectorDisplayName => SubSector is null ? null : $"({SubSector.Code}) - {SubSector.Name}";
        public string CompanyNumber { get; set; } = null!;
        public int EmployerTypeId { get; set; }
        /// <summary>
        /// Unlike SubSector, there is no null check here, because the id is a required int.
        /// </summary>
        public EmployerType EmployerType => Enumeration.FromValue<EmployerType>(EmployerTypeId);
        public int EmployerTypeOfBusinessId { get; set; }
        public EmployerTypeOfBusiness EmployerTypeOfBusiness => Enumeration.FromValue<EmployerTypeOfBusiness>(EmployerTypeOfBusinessId);
        public bool CanBeDeleted { get; set; }
        public DateTime? DateLastVerified { get; set; }
        public string? VerificationNotes { get; set; }
        public int PrimaryMeansOfVerificationId { get; set; }
        public PrimaryMeansOfVerification PrimaryMeansOfVerification => Enumeration.FromValue<PrimaryMeansOfVerification>(PrimaryMeansOfVerificationId);
        public bool PEPIdentified { get; set; }
        public string? UBOResidency { get; set; }
    }
}
