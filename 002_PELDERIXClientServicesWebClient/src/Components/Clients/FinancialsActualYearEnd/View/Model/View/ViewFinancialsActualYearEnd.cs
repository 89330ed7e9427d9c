/*
 * Holds one client's actual year-end figures and recomputes profit, recovery and margin from them
 * on every read.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsActualYearEnd.View.Model.View;

public class ViewFinancialsActualYearEnd
{
    public class Response
    {
        public int Id { get; set; }
        public int CompanyYearEnd { get; set; }
        public string YearRange { get; set; }
        public int ClientId { get; set; }
        public decimal Revenue { get; set; }
        public decimal Costs { get; set; }
        public decimal WIP { get; set; }
        /// <summary>
        /// The setter discards its value, so Profit is always Revenue minus Costs.
        /// </summary>
        public decimal Profit { get { return Revenue - Costs; } set { } }
        /// <summary>
        /// This is a ratio, not a percentage: Revenue 150 and WIP 100 give 1.5, and a WIP of 0 or
        /// less returns 0.
        /// </summary>
        public decimal Recovery { get {

                if (WIP <= 0)
                {
                    return 0;
                }
                return Revenue / WIP;
            } }
        public decimal ProfitMargin
        {
            get {

                if (Revenue <= 0)
                {
                    return 0;
                }
                return Profit / Revenue;
            }

        }
    }
}
