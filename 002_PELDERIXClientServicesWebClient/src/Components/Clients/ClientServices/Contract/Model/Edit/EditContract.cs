/*
 * Request shape for editing an existing contract, identified by Id. Otherwise it carries the same
 * client, date, non-standard and document fields as the create request.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Document.Model.Upload;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Model.Edit;

public class EditContract
{
	public class Request
	{
		public int Id { get; set; }

		public int DocumentId { get; set; }
		public int ClientId { get; set; }
		public DateTime? DateOfContract { get; set; } = default!;
		public bool NonStandardContract { get; set; }
		public string? NonStandardContractDetails { get; set; } = default!;

		public UploadDocument.Request? UploadDocumentRequest { get; set; }
	}
}
