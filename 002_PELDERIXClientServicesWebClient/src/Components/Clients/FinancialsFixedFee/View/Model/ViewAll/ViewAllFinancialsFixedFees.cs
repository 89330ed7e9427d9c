/*
 * Page of fixed-fee records for a client, with a total count, a subtotal and the years that have
 * fees; the create dialog reads only FinancialsFixedFees from it.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsFixedFee.View.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsFixedFee.View.Model.ViewAll;

public class ViewAllFinancialsFixedFees
{
    public class Response
    {
        public int? Page { get; set; }
        public IEnumerable<ViewFinancialsFixedFee.Response> FinancialsFixedFees { get; set; }

        public int TotalCount { get; set; }

        public decimal SubTotal { get; set; }

        public IEnumerable<int> AvailableYears { get; set; }

        public int? SelectedYear{ get; set; }
    }
}
