// Stand-in for the Client Services API: the ClientService, Contract, Document, FinancialsFixedFee and FinancialsActualYearEnd endpoints.
using System.Text.Json.Nodes;

namespace ClientServicesApi.Api;

public static class ClientServices
{
    public static void MapClientServices(this WebApplication app, Store store)
    {
    }
}
