// Stand-in for the Client Services API: the Client endpoints.
using System.Text.Json.Nodes;

namespace ClientServicesApi.Api;

public static class Clients
{
    public static void MapClients(this WebApplication app, Store store)
    {
    }
}
