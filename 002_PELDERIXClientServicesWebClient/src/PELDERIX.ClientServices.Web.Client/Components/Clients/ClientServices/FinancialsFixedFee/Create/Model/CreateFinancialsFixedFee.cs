/*
 * Request shape for creating a fixed fee: client and service ids, year and fee amount, with no
 * record id.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsFixedFee.Create.Model;

public class CreateFinancialsFixedFee
{
    public class Request
    {
        public int ClientId { get; set; }
        public int ServiceId { get; set; }
        public int ClientServiceId { get; set; }

        public int Year { get; set; }
        public decimal FixedFee { get; set; }
    }
}
