/*
 * Request shape for creating a service, read from the create endpoint and posted back after
 * editing.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Management.Services.Create.Model;

public class CreateService
{
    public class Request
    {
        public int ServiceCategoryId { get; set; }

        public string Name { get; set; } = default!;

        public string Description { get; set; } = default!;

        /// <summary>
        /// Copies the three values into a new instance, and the strings are shared, not cloned.
        /// </summary>
        public Request Regenerate()
        {
            return new Request
            {
                ServiceCategoryId = ServiceCategoryId,
                Name = Name,
                Description = Description,
            };
        }
    }
}
