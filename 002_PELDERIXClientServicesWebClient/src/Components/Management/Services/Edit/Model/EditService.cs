/*
 * Edit form model for a service, read from the edit endpoint and posted back with the record's Id.
 */
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.Library.Abstracts;
using System.Collections.Generic;

namespace PELDERIX.ClientServices.Web.Client.Components.Management.Services.Edit.Model;

public class EditService
{
    public class Request
    {
        public int Id { get; set; }

        public int ServiceCategoryId { get; set; }

        public string Name { get; set; } = default!;

        public string Description { get; set; } = default!;

        /// <summary>
        /// Built anew on each read from every ServiceCategory enumeration value, and never stored
        /// on the instance.
        /// </summary>
        public IEnumerable<ServiceCategory> ServiceCategories { get { return Enumeration.GetAll<ServiceCategory>(); } }
    }
}
