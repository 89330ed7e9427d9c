/*
 * Response shape for one contract: its id, linked document id and file name, deletability,
 * contract date and non-standard details.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Model.View;

public class ViewContract
{
	public class Response
	{
		public int Id { get; set; }

		public int DocumentId { get; set; }

		public string Filename { get; set; } = default!;

		public bool CanBeDeleted { get; set; }

		public DateTime? DateOfContract { get; set; } = default!;
		public bool NonStandardContract { get; set; }
		public string? NonStandardContractDetails { get; set; } = default!;
	}
}
