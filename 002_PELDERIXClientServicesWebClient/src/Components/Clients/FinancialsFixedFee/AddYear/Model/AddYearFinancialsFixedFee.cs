/*
 * Request model posted to add a fixed-fee year. It holds the client, the year the figures are
 * based on, the year to create and an optional increase percentage.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsFixedFee.AddYear.Model;

public class AddYearFinancialsFixedFee
{
    public class Request
    {
        public Request(int clientId, int viewedYear, int yearToAdd)
        {
            ClientId = clientId;
            Year = viewedYear;
            YearToAdd = yearToAdd;
        }

        public Request()
        {
        }

        public int ClientId { get; set; }

        public int Year { get; set; }

        public int YearToAdd { get; set; }

        public decimal? Percentage { get; set; }


        /// <summary>
        /// Returns a new instance with the same four values, so changes to the copy leave this one
        /// untouched.
        /// </summary>
        public Request Regenerate()
        {
            return new Request
            {
                ClientId = this.ClientId,
                Year = this.Year,
                YearToAdd = this.YearToAdd,
                Percentage = this.Percentage,
            };
        }
    }
}
