// Stand-in for the Client Services API: the GDPR, Conflict and ClientTeam endpoints.
using System.Text.Json.Nodes;

namespace ClientServicesApi.Api;

public static class ClientRecords
{
    public static void MapClientRecords(this WebApplication app, Store store)
    {
    }
}
