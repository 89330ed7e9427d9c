/*
 * A client's link to one scheme: the client and scheme ids, the scheme's own view data and the
 * client's name.
 */
using PELDERIX.ClientServices.Web.Client.Components.Schemes.View.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes.Model.View
{
    public class ViewClientScheme
    {
        public class Response
        {
            public int ClientId { get; set; }
            public int SchemeId { get; set; }
            public ViewScheme.Response Scheme { get; set; }
            public string ClientName { get; set; }
        }
    }
}
