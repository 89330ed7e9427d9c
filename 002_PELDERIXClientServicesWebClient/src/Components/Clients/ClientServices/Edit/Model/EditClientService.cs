/*
 * Form model for editing a client service. It holds the editable ids, dates and frequency, and it
 * builds the role and frequency-type option lists from Enumeration. It also carries the contract
 * and contact-list choices and an optional document upload. Regenerate builds a new Request from
 * the current values.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Document.Model.Upload;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Edit.Model;

public class EditClientService
{
    public class Request
    {
        public int Id { get; set; }
        public int ServiceId { get; set; }
        public int ServiceCategoryId { get; set; }
        public string? ServiceOtherName { get; set; }
        public int ClientId { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int ContactListId { get; set; }
        public int ContractId { get; set; }
        public int DPRoleId { get; set; }
        public int Frequency { get; set; }
        public int ServiceFrequencyTypeId { get; set; }
        /// <summary>
        /// This is looked up from ServiceFrequencyTypeId on each read, so it always follows the
        /// current id.
        /// </summary>
        public ServiceFrequencyType ServiceFrequencyType => Enumeration.FromValue<ServiceFrequencyType>(ServiceFrequencyTypeId);
        
        
        /// <summary>
        /// Both option lists are rebuilt on every read and are not stored.
        /// </summary>
        public IEnumerable<DPRole> DPRoles => Enumeration.GetAll<DPRole>();
        public IEnumerable<ServiceFrequencyType> ServiceFrequencyTypes  => Enumeration.GetAll<ServiceFrequencyType>();
        
        /// <summary>
        /// The caller fills these selectable lists; they stay null until then.
        /// </summary>
        public IEnumerable<ViewContract.Response>? Contracts { get; set; }
        public IEnumerable<ViewContactList.Response>? ContactLists { get; set; }
        
        /// <summary>
        /// Null unless a document upload goes with the edit.
        /// </summary>
        public UploadDocument.Request? UploadDocumentRequest { get; set; }
        
        public string? ExistingContractName { get; set; }
        
        /// <summary>
        /// The validator requires ServiceOtherName only while this is true.
        /// </summary>
        public bool ServiceIsOther { get; set; } = false;

        /// <summary>
        /// Returns a new Request with the same field values. Contracts, ContactLists and
        /// ServiceIsOther are not copied, so the new instance has null lists and ServiceIsOther
        /// false. UploadDocumentRequest is copied by reference, so both instances share the same
        /// upload object.
        /// </summary>
        public Request Regenerate() => new()
        {
            Id = Id,
            ServiceId = ServiceId,
            ClientId = ClientId,
            StartDate = StartDate,
            EndDate = EndDate,
            ContactListId = ContactListId,
            ContractId = ContractId,
            DPRoleId = DPRoleId,
            Frequency = Frequency,
            ServiceFrequencyTypeId = ServiceFrequencyTypeId,
            UploadDocumentRequest = UploadDocumentRequest,
            ServiceCategoryId = ServiceCategoryId,
            ExistingContractName = ExistingContractName,
            ServiceOtherName = ServiceOtherName
        };
    }
}
