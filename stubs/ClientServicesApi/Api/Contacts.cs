// Stand-in for the Client Services API: the Contact, ContactList and ContactListMember endpoints.
using System.Text.Json.Nodes;

namespace ClientServicesApi.Api;

public static class Contacts
{
    public static void MapContacts(this WebApplication app, Store store)
    {
    }
}
