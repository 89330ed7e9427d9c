/*
 * Same paged shape as the all-contacts response, but the search text is in SearchTerm. Each item
 * reuses the single-contact response.
 */
using System.Collections.Generic;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.View;

#nullable enable

namespace PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.ViewAllNotInContactList;

public class ViewAllContactsNotInContactList
{
    public class Response
    {
        public string? SearchTerm { get; set; }
        public int? Page { get; set; }
        public IEnumerable<ViewContact.Response>? Contacts { get; set; }
        public int TotalCount { get; set; }
    }
}
