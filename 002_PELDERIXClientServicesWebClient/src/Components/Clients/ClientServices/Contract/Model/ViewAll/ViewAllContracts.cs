/*
 * One page of contract results: the contracts, a total count, and the document filter and page
 * number they were requested with.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Model.ViewAll;

public class ViewAllContracts
{
	public class Response
	{
		public int? DocumentIdFilter { get; set; }
		public int? Page { get; set; }
		public IEnumerable<ViewContract.Response> Contracts { get; set; } = default!;
		public int TotalCount { get; set; }
	}
}
