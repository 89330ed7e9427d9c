// Stand-in for the Client Services API: the Scheme, Trustee, ClientScheme and SchemeMovement endpoints.
using System.Text.Json.Nodes;

namespace ClientServicesApi.Api;

public static class Schemes
{
    public static void MapSchemes(this WebApplication app, Store store)
    {
    }
}
