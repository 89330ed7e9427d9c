/*
 * Request shape for creating a client's contract: the client, an optional contract date, a
 * non-standard flag with its optional details, and the document fields.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Document.Model.Upload;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Model.Create;

public class CreateContract
{
	public class Request
	{
		public int DocumentId { get; set; }
		public int ClientId { get; set; }
		public DateTime? DateOfContract { get; set; } = default!;
		public bool NonStandardContract { get; set; }
		public string? NonStandardContractDetails { get; set; } = default!;

		/// <summary>
		/// Nullable, so the request can be sent without an upload attached.
		/// </summary>
		public UploadDocument.Request? UploadDocumentRequest { get; set; }
	}
}
