/*
 * Carries what an edit-employer form sends: the employer's id, the fields shared with creation,
 * and the verification details (date last verified, notes, means of verification, PEP flag, UBO
 * residency). Regenerate copies the thirteen scalar fields into a new Request, while SubSector
 * comes back null and SubSectors empty.
 */
using PELDERIX.ClientServices.Web.Client.Enums;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.Edit.Model;

public class EditEmployer
{
    public class Request
    {
        public int Id { get; set; }
        public string? Name { get; set; }
        public string? CompanyNumber { get; set; }
        public int EmployerTypeId { get; set; }
        public int EmployerTypeOfBusinessId { get; set; }
        public DateTime? CompanyYearEnd { get; set; }
        public int? SectorId { get; set; }
        public int? SubSectorId { get; set; }
        public DateTime? DateLastVerified { get; set; }
        public string? VerificationNotes { get; set; }
        /// <summary>
        /// This is a non-nullable int, so it is 0 when unset. The edit validator checks the two
        /// type ids for 0 but not this one.
        /// </summary>
        public int PrimaryMeansOfVerificationId { get; set; }
        public bool PEPIdentified { get; set; }
        public string? UBOResidency { get; set; }

        public SubSector? SubSector { get; set; }
        public List<SubSector> SubSectors { get; set; } = new();

        /// <summary>
        /// Copies field by field. A property added to Request needs a line here too, or the copy
        /// drops its value.
        /// </summary>
        public Request Regenerate()
        {
            return new Request
            {
                Id = Id,
                Name = Name,
                CompanyNumber = CompanyNumber,
                EmployerTypeId = EmployerTypeId,
                EmployerTypeOfBusinessId = EmployerTypeOfBusinessId,
                CompanyYearEnd = CompanyYearEnd,
                SectorId = SectorId,
                SubSectorId = SubSectorId,
                DateLastVerified = DateLastVerified,
                VerificationNotes = VerificationNotes,
                PrimaryMeansOfVerificationId = PrimaryMeansOfVerificationId,
                PEPIdentified = PEPIdentified,
                UBOResidency = UBOResidency
            };
        }
    }
}
