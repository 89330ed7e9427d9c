/*
 * Client-side model of one related-employer row from the API. The raw sub-sector and employer-type
 * ids are turned into enumeration values each time they are read.
 */
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.RelatedEmployers.View.Model.View;

public class ViewRelatedEmployer
{
    public class Response
    {
        public int EmployerId { get; set; }
        public int RelatedEmployerId { get; set; }
        public string RelatedEmployerName { get; set; }
        public string RelatedEmployerCompanyNumber { get; set; }
        public int? RelatedEmployerSubSectorId { get; set; }
        /// <summary>
        /// A null id gives a null sub-sector, so the lookup only runs when a value is present.
        /// </summary>
        public SubSector? RelatedEmployerSubSector =>
            RelatedEmployerSubSectorId == null ? null : Enumeration.FromValue<SubSector>(RelatedEmployerSubSectorId.Value);
        public int RelatedEmployerEmployerTypeId { get; set; }
        /// <summary>
        /// The type id is not nullable, so this lookup runs on every read.
        /// </summary>
        public EmployerType RelatedEmployerEmployerType => Enumeration.FromValue<EmployerType>(RelatedEmployerEmployerTypeId);
    }
}
