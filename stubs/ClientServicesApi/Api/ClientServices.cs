// Stand-in for the Client Services API: the ClientService, Contract, Document, FinancialsFixedFee and FinancialsActualYearEnd endpoints.
using System.Text.Json.Nodes;

namespace ClientServicesApi.Api;

public static class ClientServices
{
    private static readonly string[] ServiceFields = ["serviceCategoryId", "serviceOtherName", "startDate", "endDate", "contactListId", "contractId", "dpRoleId", "frequency", "serviceFrequencyTypeId"];
    private static readonly string[] ContractFields = ["documentId", "dateOfContract", "nonStandardContract", "nonStandardContractDetails"];

    /// <summary>
    /// The row of a table that belongs to the client, or null.
    /// </summary>
    private static JsonObject? Own(Store store, string table, object? id, int? clientId) =>
        store.Find(table, id) is { } row && row.Num("clientId") == clientId ? row : null;

    /// <summary>
    /// Orders the rows by the key the sort label stands for; Request.Page then finds no field of that name and keeps the order.
    /// </summary>
    private static IEnumerable<JsonObject> Sort(HttpRequest request, IEnumerable<JsonObject> rows, Func<JsonObject, IComparable> key) =>
        request.Text("sortDirection") switch
        {
            "Ascending" => rows.OrderBy(key),
            "Descending" => rows.OrderByDescending(key),
            _ => rows
        };

    private static decimal Dec(this JsonObject row, string field) =>
        decimal.TryParse(row[field]?.ToString(), System.Globalization.CultureInfo.InvariantCulture, out var value) ? value : 0;

    private static string Filename(Store store, JsonObject contract) =>
        store.Find("Documents", contract["documentId"]) is { } document ? document.Str("name") + document.Str("extension") : "";

    private static JsonObject ContractView(Store store, JsonObject contract)
    {
        var view = contract.Copy(["id", "clientId", .. ContractFields]);
        view["filename"] = Filename(store, contract);
        view["canBeDeleted"] = !store.Where("ClientServices", "contractId", contract.Num("id")).Any();
        return view;
    }

    private static JsonObject ServiceView(Store store, JsonObject clientService)
    {
        var view = clientService.Copy();
        var service = store.Find("Services", clientService["serviceId"]);
        view["serviceName"] = service?.Str("name");
        view["serviceCategoryId"] = service?.Num("serviceCategoryId") ?? clientService.Num("serviceCategoryId");
        view["contactList"] = store.Find("ContactLists", clientService["contactListId"])?.Copy();
        view["contract"] = store.Find("Contracts", clientService["contractId"]) is { } contract ? ContractView(store, contract) : null;
        view["hasFixedFeeData"] = store.Where("FixedFees", "clientServiceId", clientService.Num("id")).Any();
        return view;
    }

    private static JsonArray Contracts(Store store, int? clientId) =>
        Api.Array(store.Where("Contracts", "clientId", clientId).Select(c => (JsonNode?)ContractView(store, c)));

    private static JsonArray ContactLists(Store store, int? clientId) =>
        Api.Array(store.Where("ContactLists", "clientId", clientId));

    private static IResult? ValidateService(Store store, JsonObject posted, bool isOther)
    {
        var clientId = posted.Num("clientId");
        var failures = new List<(string, string)>();
        if (posted["startDate"] is null)
        {
            failures.Add(("StartDate", "Start date is required."));
        }
        if (posted["endDate"] is not null && DateTime.TryParse(posted.Str("endDate"), out var end) && DateTime.TryParse(posted.Str("startDate"), out var start) && end <= start)
        {
            failures.Add(("EndDate", "End date must be after start date."));
        }
        if (isOther && string.IsNullOrWhiteSpace(posted.Str("serviceOtherName")))
        {
            failures.Add(("ServiceOtherName", "Please enter details of the 'Other' service."));
        }
        if (Own(store, "ContactLists", posted["contactListId"], clientId) is null)
        {
            failures.Add(("ContactListId", "Please select a contact list."));
        }
        if (Own(store, "Contracts", posted["contractId"], clientId) is null)
        {
            failures.Add(("ContractId", "Please upload or select a contract."));
        }
        if (posted.Num("frequency") <= 0)
        {
            failures.Add(("Frequency", "Please enter a frequency value."));
        }
        if (posted.Num("serviceFrequencyTypeId") is < 1 or > 2)
        {
            failures.Add(("ServiceFrequencyTypeId", "Please select a frequency type."));
        }
        if (posted.Num("dpRoleId") is < 1 or > 3)
        {
            failures.Add(("DPRoleId", "Please select a DP role."));
        }
        return failures.Count > 0 ? Api.Invalid(failures.ToArray()) : null;
    }

    private static IResult? ValidateContract(Store store, JsonObject posted)
    {
        var failures = new List<(string, string)>();
        if (Own(store, "Documents", posted["documentId"], posted.Num("clientId")) is null)
        {
            failures.Add(("UploadDocumentRequest", "Please upload a document."));
        }
        if (posted["dateOfContract"] is null)
        {
            failures.Add(("DateOfContract", "Please enter the date of the contract."));
        }
        if (posted["nonStandardContract"]?.GetValue<bool>() == true && string.IsNullOrWhiteSpace(posted.Str("nonStandardContractDetails")))
        {
            failures.Add(("NonStandardContractDetails", "Please enter details of the non-standard contract."));
        }
        return failures.Count > 0 ? Api.Invalid(failures.ToArray()) : null;
    }

    private static JsonObject FeeView(Store store, JsonObject fee)
    {
        var view = fee.Copy();
        var clientService = store.Find("ClientServices", fee["clientServiceId"]);
        var service = store.Find("Services", fee["serviceId"]);
        view["serviceName"] = service?.Str("name");
        view["serviceOtherName"] = clientService?.Str("serviceOtherName");
        view["serviceCategoryName"] = service?.Num("serviceCategoryId") switch
        {
            1 => "Trustee Actuarial", 2 => "Secretarial and governance", 3 => "Administration", 4 => "Employer actuarial",
            5 => "Investment", 6 => "DC", 7 => "Financial Wellbeing", _ => ""
        };
        return view;
    }

    private static IResult Fees(HttpRequest request, Store store, IEnumerable<JsonObject> fees, int selectedYear, IEnumerable<int> years)
    {
        var list = fees.ToList();
        var (items, total) = request.Page(list, f => FeeView(store, f));
        return Results.Json(new { financialsFixedFees = items, totalCount = total, subTotal = list.Sum(f => f.Dec("fixedFee")), availableYears = years, selectedYear, page = request.Int("page") ?? 0 });
    }

    private static IResult? ValidateFee(Store store, JsonObject posted, JsonObject? clientService)
    {
        var failures = new List<(string, string)>();
        if (clientService is null)
        {
            failures.Add(("ClientServiceId", "Please choose a client service."));
        }
        if (posted.Num("year") is < 1000 or > 9999)
        {
            failures.Add(("Year", "Please enter a 4 digit year."));
        }
        else if (store.Where("FixedFees", "clientServiceId", clientService?.Num("id")).Any(f => f.Num("year") == posted.Num("year") && f.Num("id") != posted.Num("id")))
        {
            failures.Add(("Year", "A fixed fee already exists for this service and year."));
        }
        if (posted.Dec("fixedFee") <= 0)
        {
            failures.Add(("FixedFee", "Please enter a fixed fee."));
        }
        return failures.Count > 0 ? Api.Invalid(failures.ToArray()) : null;
    }

    private static JsonObject YearEnd(int year, string yearRange, int clientId, IReadOnlyCollection<JsonObject> rows) => new()
    {
        ["companyYearEnd"] = year,
        ["yearRange"] = yearRange,
        ["clientId"] = clientId,
        ["revenue"] = rows.Average(r => r.Dec("revenue")),
        ["costs"] = rows.Average(r => r.Dec("costs")),
        ["wip"] = rows.Average(r => r.Dec("wip"))
    };

    public static void MapClientServices(this WebApplication app, Store store)
    {
        app.MapGet("api/ClientService/ViewAll/ByService/V1", (HttpRequest request) =>
        {
            var rows = store.Where("ClientServices", "serviceId", request.Int("serviceId"))
                .Select(cs => store.Find("Clients", cs["clientId"]) is { } client ? new JsonObject { ["id"] = client.Num("id"), ["name"] = client.Str("name"), ["irisCode"] = client.Str("irisCode"), ["clientStatusId"] = client.Num("clientStatusId"), ["officeId"] = client.Num("officeId"), ["sourceId"] = client.Num("sourceId"), ["otherServiceName"] = cs.Str("serviceOtherName") } : null)
                .OfType<JsonObject>();
            var (items, total) = request.Page(rows);
            return Results.Json(new { clients = items, totalCount = total });
        });

        app.MapGet("api/ClientService/ViewAll/ByClient/V1", (HttpRequest request) =>
        {
            var search = request.Text("searchTerm");
            var rows = store.Where("ClientServices", "clientId", request.Int("clientId")).Select(cs => ServiceView(store, cs))
                .Where(cs => cs.Contains("serviceName", search) || cs.Contains("serviceOtherName", search))
                .Where(cs => request.Int("dpRoleId") is null or 0 || cs.Num("dpRoleId") == request.Int("dpRoleId"))
                .Where(cs => request.Int("serviceCategoryId") is null or 0 || cs.Num("serviceCategoryId") == request.Int("serviceCategoryId"));
            var (items, total) = request.Page(Sort(request, rows, cs => cs.Str("serviceName") ?? ""));
            return Results.Json(new { clientServices = items, totalCount = total, page = request.Int("page") ?? 0 });
        });

        app.MapGet("api/ClientService/ViewAll/ByContract/V1", (HttpRequest request) =>
        {
            var rows = store.Where("ClientServices", "contractId", request.Int("contractId"))
                .Where(cs => cs.Num("clientId") == request.Int("clientId")).Select(cs => (JsonNode?)ServiceView(store, cs)).ToList();
            return Results.Json(new { clientServices = Api.Array(rows), totalCount = rows.Count });
        });

        app.MapGet("api/ClientService/View/V1", (HttpRequest request) =>
            Own(store, "ClientServices", request.Int("clientServiceId"), request.Int("clientId")) is { } clientService
                ? Results.Json(ServiceView(store, clientService))
                : Results.NotFound());

        app.MapGet("api/ClientService/Create/V1/{clientId:int}", (int clientId) => Results.Json(new JsonObject
        {
            ["clientId"] = clientId, ["serviceId"] = 0, ["serviceCategoryId"] = 0, ["serviceOtherName"] = "", ["contactListId"] = 0, ["contractId"] = 0,
            ["dpRoleId"] = 0, ["frequency"] = 0, ["serviceFrequencyTypeId"] = 0,
            ["services"] = Api.Array(store.Table("Services")),
            ["contracts"] = Contracts(store, clientId),
            ["contactLists"] = ContactLists(store, clientId)
        }));

        app.MapPost("api/ClientService/Create/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            var service = store.Find("Services", posted["serviceId"]);
            if (service is null)
            {
                return Api.Invalid(("ServiceId", "Please select a service."));
            }
            if (ValidateService(store, posted, service["isOther"]?.GetValue<bool>() == true) is { } invalid)
            {
                return invalid;
            }
            var clientService = store.Add("ClientServices", new JsonObject().Update(posted, ["clientId", "serviceId", .. ServiceFields]));
            return Results.Json(clientService.Num("id"));
        });

        app.MapGet("api/ClientService/Edit/V1", (HttpRequest request) =>
        {
            var clientId = request.Int("clientId");
            if (Own(store, "ClientServices", request.Int("clientServiceId"), clientId) is not { } clientService)
            {
                return Results.NotFound();
            }
            var form = clientService.Copy();
            form["contracts"] = Contracts(store, clientId);
            form["contactLists"] = ContactLists(store, clientId);
            form["serviceIsOther"] = store.Find("Services", clientService["serviceId"])?["isOther"]?.GetValue<bool>() == true;
            form["existingContractName"] = store.Find("Contracts", clientService["contractId"]) is { } contract ? Filename(store, contract) : null;
            return Results.Json(form);
        });

        app.MapPost("api/ClientService/Edit/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            if (Own(store, "ClientServices", posted["id"], posted.Num("clientId")) is not { } clientService)
            {
                return Results.NotFound();
            }
            var isOther = store.Find("Services", clientService["serviceId"])?["isOther"]?.GetValue<bool>() == true;
            if (ValidateService(store, posted, isOther) is { } invalid)
            {
                return invalid;
            }
            clientService.Update(posted, ServiceFields.Where(f => f != "serviceCategoryId").ToArray());
            return Results.Ok();
        });

        app.MapPost("api/ClientService/Delete/V1", (HttpRequest request) =>
        {
            if (Own(store, "ClientServices", request.Int("clientServiceId"), request.Int("clientId")) is not { } clientService)
            {
                return Results.NotFound();
            }
            if (store.Where("FixedFees", "clientServiceId", clientService.Num("id")).Any())
            {
                return Results.Conflict();
            }
            store.Remove("ClientServices", clientService["id"]);
            return Results.Ok();
        });

        app.MapGet("api/Contract/ViewAllByClient/V1", (HttpRequest request) =>
        {
            var clientId = request.Int("clientId");
            var rows = store.Where("Contracts", "clientId", clientId).Select(c => ContractView(store, c))
                .Where(c => c.Contains("filename", request.Text("searchTerm")));
            var (items, total) = request.Page(Sort(request, rows, c => c.Num("documentId")));
            return Results.Json(new { clientId, contracts = items, totalCount = total, page = request.Int("page") ?? 0 });
        });

        app.MapPost("api/Contract/Create/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            if (ValidateContract(store, posted) is { } invalid)
            {
                return invalid;
            }
            var contract = store.Add("Contracts", new JsonObject().Update(posted, ["clientId", .. ContractFields]));
            return Results.Json(contract.Num("id"));
        });

        app.MapGet("api/Contract/Edit/V1", (HttpRequest request) =>
            Own(store, "Contracts", request.Int("contractId"), request.Int("clientId")) is { } contract
                ? Results.Json(contract.Copy(["id", "clientId", .. ContractFields]))
                : Results.NotFound());

        app.MapPost("api/Contract/Edit/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            if (Own(store, "Contracts", posted["id"], posted.Num("clientId")) is not { } contract)
            {
                return Results.NotFound();
            }
            if (ValidateContract(store, posted) is { } invalid)
            {
                return invalid;
            }
            contract.Update(posted, ContractFields);
            return Results.Json(contract.Num("id"));
        });

        app.MapPost("api/Contract/Delete/V1", (HttpRequest request) =>
        {
            if (Own(store, "Contracts", request.Int("contractId"), request.Int("clientId")) is not { } contract)
            {
                return Results.NotFound();
            }
            if (!ContractView(store, contract)["canBeDeleted"]!.GetValue<bool>())
            {
                return Results.Conflict();
            }
            store.Remove("Contracts", contract["id"]);
            return Results.Ok();
        });

        app.MapPost("api/Document/Upload/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            if (string.IsNullOrEmpty(posted.Str("fileContent")) || store.Find("Clients", posted["clientId"]) is null)
            {
                return Api.Invalid(("UploadDocumentRequest", "Please upload a document."));
            }
            var document = store.Add("Documents", new JsonObject().Update(posted, ["clientId", "name", "extension", "mime", "fileSize", "fileContent"]));
            return Results.Json(document.Num("id"));
        });

        app.MapGet("api/Document/Download/V1", (HttpRequest request) =>
            Own(store, "Documents", request.Int("documentId"), request.Int("clientId")) is { } document
                ? Results.Json(new { name = document.Str("name") + document.Str("extension"), mime = document.Str("mime"), data = document.Str("fileContent") })
                : Results.NotFound());

        app.MapGet("api/FinancialsFixedFee/ViewAllByClientAndByYear/V1", (HttpRequest request) =>
        {
            var fees = store.Where("FixedFees", "clientId", request.Int("clientId")).ToList();
            var years = fees.Select(f => f.Num("year")).Distinct().OrderByDescending(y => y).ToList();
            var year = request.Int("year") is > 0 and var asked ? asked : years.DefaultIfEmpty(DateTime.Now.Year).First();
            return Fees(request, store, fees.Where(f => f.Num("year") == year), year, years);
        });

        app.MapGet("api/FinancialsFixedFee/ViewAllByClientService/V1", (HttpRequest request) =>
        {
            var fees = store.Where("FixedFees", "clientServiceId", request.Int("clientServiceId")).Where(f => f.Num("clientId") == request.Int("clientId")).ToList();
            var years = fees.Select(f => f.Num("year")).Distinct().OrderByDescending(y => y).ToList();
            return Fees(request, store, fees, years.DefaultIfEmpty(DateTime.Now.Year).First(), years);
        });

        app.MapGet("api/FinancialsFixedFee/Create/V1", (HttpRequest request) => Results.Json(new JsonObject
        {
            ["clientId"] = request.Int("clientId"), ["serviceId"] = 0, ["clientServiceId"] = 0, ["year"] = 0, ["fixedFee"] = 0,
            ["clientServices"] = Api.Array(store.Where("ClientServices", "clientId", request.Int("clientId")).Select(cs => (JsonNode?)ServiceView(store, cs)))
        }));

        app.MapPost("api/FinancialsFixedFee/Create/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            var clientService = Own(store, "ClientServices", posted["clientServiceId"], posted.Num("clientId"));
            if (ValidateFee(store, posted, clientService) is { } invalid)
            {
                return invalid;
            }
            var fee = store.Add("FixedFees", new JsonObject().Update(posted, ["clientId", "clientServiceId", "year", "fixedFee"]));
            fee["serviceId"] = clientService!.Num("serviceId");
            return Results.Json(fee.Num("id"));
        });

        app.MapGet("api/FinancialsFixedFee/Edit/V1", (HttpRequest request) =>
            Own(store, "FixedFees", request.Int("fixedFeeId"), request.Int("clientId")) is { } fee ? Results.Json(fee.Copy()) : Results.NotFound());

        app.MapPost("api/FinancialsFixedFee/Edit/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            if (Own(store, "FixedFees", posted["id"], posted.Num("clientId")) is not { } fee)
            {
                return Results.NotFound();
            }
            if (ValidateFee(store, posted, store.Find("ClientServices", fee["clientServiceId"])) is { } invalid)
            {
                return invalid;
            }
            fee.Update(posted, "year", "fixedFee");
            return Results.Ok();
        });

        app.MapPost("api/FinancialsFixedFee/AddYear/V1", async (HttpRequest request) =>
        {
            var posted = await request.Body();
            var fees = store.Where("FixedFees", "clientId", posted.Num("clientId")).ToList();
            var from = fees.Where(f => f.Num("year") == posted.Num("year")).ToList();
            if (from.Count == 0)
            {
                return Api.Invalid(("Year", $"There are no fixed fees for {posted.Num("year")} to copy."));
            }
            if (fees.Any(f => f.Num("year") == posted.Num("yearToAdd")))
            {
                return Api.Invalid(("YearToAdd", $"Fixed fees for {posted.Num("yearToAdd")} already exist."));
            }
            foreach (var fee in from)
            {
                var copy = store.Add("FixedFees", fee.Copy("clientId", "serviceId", "clientServiceId"));
                copy["year"] = posted.Num("yearToAdd");
                copy["fixedFee"] = posted["percentage"] is null
                    ? fee.Dec("fixedFee")
                    : Math.Round(fee.Dec("fixedFee") * (1 + posted.Dec("percentage") / 100), MidpointRounding.AwayFromZero);
            }
            return Results.Ok();
        });

        app.MapPost("api/FinancialsFixedFee/Delete/V1", (HttpRequest request) =>
            Own(store, "FixedFees", request.Int("fixedFeeId"), request.Int("clientId")) is { } fee
                ? Results.Ok(store.Remove("FixedFees", fee["id"]))
                : Results.NotFound());

        app.MapGet("api/FinancialsActualYearEnd/ViewAllByClient/V1", (HttpRequest request) =>
        {
            var rows = store.Where("ActualYearEnds", "clientId", request.Int("clientId")).OrderBy(r => r.Num("companyYearEnd"));
            var (items, total) = request.Page(Sort(request, rows, r => r.Num("companyYearEnd")));
            return Results.Json(new { financialsActualYearEnds = items, totalCount = total, companyYearEndFilter = "", page = request.Int("page") ?? 0 });
        });

        app.MapGet("api/FinancialsActualYearEnd/ViewAllByClientAs3YearAverage/V1", (HttpRequest request) =>
        {
            var clientId = request.Int("clientId") ?? 0;
            var rows = store.Where("ActualYearEnds", "clientId", clientId).OrderBy(r => r.Num("companyYearEnd")).ToList();
            var averages = Enumerable.Range(2, Math.Max(0, rows.Count - 2))
                .Select(i => YearEnd(rows[i].Num("companyYearEnd"), $"{rows[i - 2].Num("companyYearEnd")} - {rows[i].Num("companyYearEnd")}", clientId, rows.GetRange(i - 2, 3)));
            var (items, total) = request.Page(averages);
            return Results.Json(new { financialsActualYearEnds = items, totalCount = total, companyYearEndFilter = "", page = request.Int("page") ?? 0 });
        });
    }
}
