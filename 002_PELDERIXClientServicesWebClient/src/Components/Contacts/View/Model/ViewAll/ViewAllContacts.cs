/*
 * Carries one page of contacts, echoing the search filter and page number that produced it, with a
 * total count kept beside the page.
 */
#nullable enable
namespace PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.ViewAll;

using System.Collections.Generic;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.View;

public class ViewAllContacts
{
    public class Response
    {
        public string? SearchFilter { get; set; }
        public int? Page { get; set; }
        public IEnumerable<ViewContact.Response>? Contacts { get; set; }
        public int TotalCount { get; set; }
    }
}
