/*
 * Carries what a create-employer form sends, plus a SubSector and a SubSectors list. Regenerate
 * builds a new Request with only the seven scalar fields copied, so in the copy SubSector is null
 * and SubSectors is a new empty list.
 */
using PELDERIX.ClientServices.Web.Client.Enums;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.Create.Model;

public class CreateEmployer
{
    public class Request
    {
        public string? Name { get; set; }
        public string? CompanyNumber { get; set; }
        public int EmployerTypeId { get; set; }
        public int EmployerTypeOfBusinessId { get; set; }
        public DateTime? CompanyYearEnd { get; set; }
        public int? SectorId { get; set; }
        public int? SubSectorId { get; set; }

        public SubSector? SubSector { get; set; }
        public List<SubSector> SubSectors { get; set; } = new();

        /// <summary>
        /// Keep this in step with the scalar properties above. A field left out here comes back
        /// with its default value in the copy.
        /// </summary>
        public Request Regenerate()
        {
            return new Request
            {
                Name = Name,
                CompanyNumber = CompanyNumber,
                EmployerTypeId = EmployerTypeId,
                EmployerTypeOfBusinessId = EmployerTypeOfBusinessId,
                CompanyYearEnd = CompanyYearEnd,
                SectorId = SectorId,
                SubSectorId = SubSectorId
            };
        }
    }
}
