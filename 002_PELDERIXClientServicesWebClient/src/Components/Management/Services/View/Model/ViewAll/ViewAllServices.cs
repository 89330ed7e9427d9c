/*
 * Carries one page of services together with the name, category and page filters that go with it,
 * plus TotalCount for sizing the paging.
 */
using PELDERIX.ClientServices.Web.Client.Components.Management.Services.View.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Management.Services.View.Model.ViewAll;

public class ViewAllServices
{
  public class Response
  {
    public string? NameFilter { get; set; }
    public int? ServiceCategoryIdFilter { get; set; }
    public int? Page { get; set; }
    public IEnumerable<View.ViewService.Response> Services { get; set; }
    public int TotalCount { get; set; }
  }
}
