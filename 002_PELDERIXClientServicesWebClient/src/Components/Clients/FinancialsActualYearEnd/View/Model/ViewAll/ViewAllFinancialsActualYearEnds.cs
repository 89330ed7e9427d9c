/*
 * Wraps a filtered page of year-end rows and totals them across that collection; the percentage
 * totals are built from summed amounts rather than from per-row ratios.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsActualYearEnd.View.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsActualYearEnd.View.Model.ViewAll;

public class ViewAllFinancialsActualYearEnds
{
    public class Response
    {
        public string CompanyYearEndFilter { get; set; }
        public int? Page { get; set; }

        /// <summary>
        /// This must be set before any total is read, since each Sum enumerates it again on every
        /// access.
        /// </summary>
        public IEnumerable<ViewFinancialsActualYearEnd.Response> FinancialsActualYearEnds { get; set; }
        public int TotalCount { get; set; }
        public decimal TotalRevenue { get { return FinancialsActualYearEnds.Sum(x => x.Revenue); } }
        public decimal TotalCosts { get { return FinancialsActualYearEnds.Sum(x => x.Costs); } }
        public decimal TotalWIP { get { return FinancialsActualYearEnds.Sum(x => x.WIP); } }
        public decimal TotalProfit { get { return FinancialsActualYearEnds.Sum(x => x.Profit); } }
        public decimal TotalRecovery { get {
                if (TotalWIP <= 0) return 0;

                // This is a percentage of the summed figures: rows of 100/50 and 50/150 give
                // 150/200*100 = 75, unlike the per-row fractions.
                return (TotalRevenue / TotalWIP) * 100;
            } }
        public decimal TotalProfitMargin { get {

                if (TotalRevenue <= 0) return 0;

                return (TotalProfit / TotalRevenue) * 100;
            } }
    }
}
