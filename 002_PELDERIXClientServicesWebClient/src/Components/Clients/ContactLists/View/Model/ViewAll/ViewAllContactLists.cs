/*
 * Response for a listing of contact lists, echoing the name filter and optional page number, with
 * the returned rows and a TotalCount.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.ViewAll;

using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.View;

public class ViewAllContactLists
{
    public class Response
    {
        public string NameFilter { get; set; }
        public int? Page { get; set; }

        public IEnumerable<ViewContactList.Response> ContactLists { get; set; }

        public int TotalCount { get; set; }
    }
}
