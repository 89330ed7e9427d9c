/*
 * Holds one service as loaded for viewing. ServiceCategory is not stored; it is looked up from
 * ServiceCategoryId through Enumeration.FromValue on every read, so changing the id changes the
 * category.
 */
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Components.Management.Services.View.Model.View;

public class ViewService
{
  public class Response
  {
    public int Id { get; set; }
    public int ServiceCategoryId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public ServiceCategory ServiceCategory => Enumeration.FromValue<ServiceCategory>(ServiceCategoryId);
    public bool CanBeDeleted { get; set; }
    public bool IsOther { get; set; }
  }
}
