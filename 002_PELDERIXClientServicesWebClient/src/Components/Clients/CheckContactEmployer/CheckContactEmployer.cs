/*
 * Checks whether an individual referrer appears among the employers of a firm referrer by fetching
 * the contact's employers and looking for the firm's id.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.HttpClients;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.CheckContactEmployer
{
    public static class CheckContactEmployer
    {
        public static async Task<bool> IsContactEmployedByFirmReferrer(int? individualReferrerId, int? firmReferrerId, AuthClient authClient)
        {
            // If either referrer is missing there is nothing to cross-check, so the method returns
            // true.
            if (individualReferrerId != null && firmReferrerId != null)
            {
                // Only the first page of up to 50 employers is fetched and matched. For example,
                // if the employer ids are 4 and 7 and firmReferrerId is 7, the result is true.
                var list = await authClient.GetFromJsonAsync<ViewAllEmployers.Response>($"api/EmployerContact/ViewAll/ByContact/V1?contactId={individualReferrerId}&page=0&pageSize=50");
                var ids = list!.Employers.Select(x => x.Id);
                return ids.Contains(firmReferrerId.GetValueOrDefault());
            }
            else
            {
                return true;
            }
        }
    }
}
