/*
 * Request shape for editing a fixed fee: record ids, the year and the fee amount, which are sent
 * to and read from the edit endpoint, plus a method that copies all of them.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.FinancialsFixedFee.Edit.Model;

public class EditFinancialsFixedFee
{
    public class Request
    {
        public int Id { get; set; }

        public int ClientId { get; set; }

        public int ServiceId { get; set; }

        public int ClientServiceId { get; set; }

        public int Year { get; set; }

        public decimal FixedFee { get; set; }

        /// <summary>
        /// Builds a new Request with the same six values; all are value types, so changing the copy
        /// leaves this instance unchanged.
        /// </summary>
        public Request Regenerate()
        {
            return new Request
            {
                Id = Id,
                ClientId = ClientId,
                ServiceId = ServiceId,
                ClientServiceId = ClientServiceId,
                Year = Year,
                FixedFee = FixedFee
            };
        }
    }
}
