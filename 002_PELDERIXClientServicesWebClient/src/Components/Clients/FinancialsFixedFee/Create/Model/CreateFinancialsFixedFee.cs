/*
 * Request model that is received pre-filled from the fixed-fee create endpoint and posted back to
 * it, carrying the client services offered for selection.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.View.Model;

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

        public IEnumerable<ViewClientService.Response> ClientServices { get; set; } = null!;

        /// <summary>
        /// Builds a new Request with the five scalar fields; ClientServices is not copied and stays
        /// null on the copy.
        /// </summary>
        public Request Regenerate() 
            => new Request 
            {
                ClientId = ClientId,
                ServiceId = ServiceId,
                ClientServiceId = ClientServiceId,
                Year = Year,
                FixedFee = FixedFee
            };
    }
}
