/*
 * Form model for creating a client service. It holds the user's choices as ids and exposes the
 * matching enumeration values. It also exposes full option lists for DP roles, frequency types and
 * categories, and carries service, contract and contact-list options plus a document upload
 * request. Regenerate builds a fresh copy of the choices.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Document.Model.Upload;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Management.Services.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Create.Model;

public class CreateClientService
{
	public class Request
	{
		public int ServiceId { get; set; }
		public int ServiceCategoryId { get; set; }
		public string ServiceOtherName { get; set; } = default!;
		public int ClientId { get; set; }
		public DateTime? StartDate { get; set; } = default!;
		public int ContactListId { get; set; }
		public int ContractId { get; set; }
		public int DPRoleId { get; set; }
		/// <summary>
		/// Computed from DPRoleId on every read rather than stored, so changing the id changes this
		/// value.
		/// </summary>
		public DPRole DPRole => Enumeration.FromValue<DPRole>(DPRoleId);
		public int Frequency { get; set; } = 0;
		public int ServiceFrequencyTypeId { get; set; }
		public ServiceFrequencyType ServiceFrequencyType => Enumeration.FromValue<ServiceFrequencyType>(ServiceFrequencyTypeId);

		public IEnumerable<DPRole> DPRoles => Enumeration.GetAll<DPRole>();
		public IEnumerable<ServiceFrequencyType> ServiceFrequencyTypes => Enumeration.GetAll<ServiceFrequencyType>();
		public IEnumerable<ServiceCategory> ServiceCategories => Enumeration.GetAll<ServiceCategory>();

		public IEnumerable<ViewService.Response> Services { get; set; } = default!;

		public IEnumerable<ViewContract.Response> Contracts { get; set; } = default!;
		public IEnumerable<ViewContactList.Response> ContactLists { get; set; } = default!;


		public UploadDocument.Request UploadDocumentRequest { get; set; } = default!;

		/// <summary>
		/// Copies the ids, start date, other-service name and the same UploadDocumentRequest
		/// instance into a new Request. Services, Contracts and ContactLists stay at their
		/// defaults, and the enumeration lists are recomputed on read.
		/// </summary>
		public Request Regenerate() => new()
		{
			ServiceId = ServiceId,
			ServiceCategoryId = ServiceCategoryId,
			ClientId = ClientId,
			StartDate = StartDate,
			ContactListId = ContactListId,
			ContractId = ContractId,
			DPRoleId = DPRoleId,
			Frequency = Frequency,
			ServiceFrequencyTypeId = ServiceFrequencyTypeId,
			UploadDocumentRequest = UploadDocumentRequest,
			ServiceOtherName = ServiceOtherName
		};
	}
}
