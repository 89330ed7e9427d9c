/*
 * Holds the body of the request that links a client to a scheme; the create dialog sets only
 * ClientId and SchemeId, and the other members carry a scheme list and paging values.
 */
using PELDERIX.ClientServices.Web.Client.Components.Schemes.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.View.Model.View;

using System.Collections.Generic;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes.Create.Model;

public class CreateClientScheme
{

    public class Request 
    {
        public int  ClientId { get; set; }
        public int  SchemeId { get; set; }
        public IEnumerable<ViewScheme.Response> Schemes { get; set; }
        public int  TotalCount{ get; set; }
        public int?  Page{ get; set; }

        /// <summary>
        /// Builds a new Request that copies the two ids, TotalCount and Page; Schemes is not copied
        /// and stays null in the result.
        /// </summary>
        public Request Regenerate()
        {
            return new Request()
            {
                ClientId = ClientId,
                SchemeId = SchemeId,
                TotalCount=TotalCount,
                Page= Page
            };
        }
    }
}
