// Stand-in for the Client Services API: the Employer, EmployerContact, EmployerScheme, RelatedEmployer and Audit endpoints.
using System.Text.Json.Nodes;

namespace ClientServicesApi.Api;

public static class Employers
{
    public static void MapEmployers(this WebApplication app, Store store)
    {
    }
}
