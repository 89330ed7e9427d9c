/*
 * Holds one client service as read from the API. Lookup values arrive as integer ids:
 * ServiceCategoryId, DPRoleId and ServiceFrequencyTypeId. A matching property turns each id into
 * its Enumeration type through Enumeration.FromValue on every read, so the ids remain the stored
 * values.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.View.Model;

public class ViewClientService
{
    public class Response
    {
        public int Id { get; init; }
        public int ServiceId { get; init; }
        public string ServiceName { get; init; } = default!;
        public string ServiceOtherName { get; init; } = default!;
        public int ServiceCategoryId { get; init; }
        /// <summary>
        /// Computed on each access from ServiceCategoryId; it has no setter, so changing the
        /// category means changing the id.
        /// </summary>
        public ServiceCategory ServiceCategory => Enumeration.FromValue<ServiceCategory>(ServiceCategoryId);
        public int ClientId { get; init; }
        public DateTime StartDate { get; init; }
        /// <summary>
        /// Nullable, unlike StartDate.
        /// </summary>
        public DateTime? EndDate { get; init; }
        public int ContactListId { get; init; }
        public ViewContactList.Response ContactList { get; init; } = default!;
        public int ContractId { get; init; }
        public ViewContract.Response Contract { get; init; } = default!;
        public int DPRoleId { get; init; }
        public DPRole DPRole => Enumeration.FromValue<DPRole>(DPRoleId);
        public int Frequency { get; init; }
        public int ServiceFrequencyTypeId { get; init; }
        public ServiceFrequencyType ServiceFrequencyType => Enumeration.FromValue<ServiceFrequencyType>(ServiceFrequencyTypeId);
        /// <summary>
        /// Settable after creation, unlike the init-only members above it.
        /// </summary>
        public bool HasFixedFeeData { get; set; }
    }
}
