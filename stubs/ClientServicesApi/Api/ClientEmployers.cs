// Stand-in for the Client Services API: the ClientEmployer endpoints.
using System.Text.Json.Nodes;

namespace ClientServicesApi.Api;

public static class ClientEmployers
{
    public static void MapClientEmployers(this WebApplication app, Store store)
    {
    }
}
