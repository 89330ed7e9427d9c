// Stand-in for the Client Services API: the Service (catalogue), User and Role endpoints.
using System.Text.Json.Nodes;

namespace ClientServicesApi.Api;

public static class Manage
{
    public static void MapManage(this WebApplication app, Store store)
    {
    }
}
