/*
 * Component tests for a client's services, contracts and fees, and for the three-year averages on
 * the client view. Each test signs in and seeds rows through Store, then renders a component under
 * a MudDialogProvider so that its dialogs have a host. It drives the UI through the Click, Type
 * and Choose helpers. It then asserts on both the rendered cells and the stored rows.
 * SignInWithClientAsync must run first, because it sets _clientId, which AddContract,
 * AddClientService and AddFee all write into the rows they create.
 */
using System.Text.Json.Nodes;
using ClientServicesApi.Api;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsActualYearEnd.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsFixedFee.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.View;
using PELDERIX.Components;
using ServicesList = PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.ClientServices;

namespace PELDERIX.ClientServices.Tests.ClientServices;

public class ClientServicesTests : AppTestContext
{
    /// <summary>
    /// Fixed PDF bytes; the upload test checks that a download returns exactly these bytes, and
    /// AddContract stores them as base64.
    /// </summary>
    private static readonly byte[] Pdf = "%PDF-1.4 contract for Acme\n"u8.ToArray();

    /// <summary>
    /// Id of the client seeded by SignInWithClientAsync; it stays 0 until that method runs.
    /// </summary>
    private int _clientId;

    private async Task<IRenderedComponent<MudDialogProvider>> SignInWithClientAsync()
    {
        await SignInAsync("admin@company.example");
        // Num("id") reads the id from the object Store.Add returns, so later seeds can point at
        // this client.
        _clientId = Store.Add("Clients", new JsonObject { ["irisCode"] = "ACM001", ["name"] = "Acme", ["clientStatusId"] = 1, ["officeId"] = 1, ["sourceId"] = 1 }).Num("id");
        return Render<MudDialogProvider>();
    }

    /// <summary>
    /// The date defaults to a fixed value; the contract-edit tests pass their own date and later
    /// compare the stored string's prefix against it.
    /// </summary>
    private JsonObject AddContract(string date = "2024-03-01T00:00:00")
    {
        // Every contract needs a stored document first, and the contract row points at it through
        // documentId.
        var document = Store.Add("Documents", new JsonObject { ["clientId"] = _clientId, ["name"] = "contract", ["extension"] = ".pdf", ["mime"] = "application/pdf", ["fileContent"] = Convert.ToBase64String(Pdf) });
        return Store.Add("Contracts", new JsonObject { ["clientId"] = _clientId, ["documentId"] = document.Num("id"), ["dateOfContract"] = date, ["nonStandardContract"] = false });
    }

    private JsonObject AddClientService(int serviceId) =>
        Store.Add("ClientServices", new JsonObject { ["clientId"] = _clientId, ["serviceId"] = serviceId, ["startDate"] = "2025-01-01T00:00:00", ["dpRoleId"] = 1, ["frequency"] = 1, ["serviceFrequencyTypeId"] = 1 });

    /// <summary>
    /// Copies serviceId from the client-service row, so the fee is listed under the same service as
    /// its parent.
    /// </summary>
    private JsonObject AddFee(JsonObject clientService, int year, decimal fee) =>
        Store.Add("FixedFees", new JsonObject { ["clientId"] = _clientId, ["clientServiceId"] = clientService.Num("id"), ["serviceId"] = clientService.Num("serviceId"), ["year"] = year, ["fixedFee"] = fee });

    /// <summary>
    /// Clicks the element once it is there, in one step with finding it, as the tables re-render while they load.
    /// </summary>
    private static async Task Click<TComponent>(IRenderedComponent<TComponent> scope, string selector) where TComponent : class, IComponent
    {
        // WaitForElement only blocks until a match exists; the fresh Find inside InvokeAsync
        // clicks the node of the current render.
        scope.WaitForElement(selector);
        await scope.InvokeAsync(() => scope.Find(selector).Click());
    }

    /// <summary>
    /// Single throws unless exactly one FATextField&lt;T&gt; has this label, so T must match the
    /// field's value type (int, decimal or decimal?) or no field is found.
    /// </summary>
    private static Task Type<T>(IRenderedComponent<MudDialogProvider> dialogs, string label, string value) =>
        dialogs.InvokeAsync(() => dialogs.FindComponents<FATextField<T>>().Single(f => f.Instance.Label == label).Find("input").Change(value));

    /// <summary>
    /// Returns the trimmed cell texts of one column in document order, or an empty array when no
    /// rows are rendered.
    /// </summary>
    private static string[] Column(IRenderedComponent<IComponent> scope, string label) =>
        scope.FindAll($"td[data-label='{label}']").Select(td => td.TextContent.Trim()).ToArray();

    /// <summary>
    /// First throws when no row has this service; the parent of the matching cell is the table row.
    /// </summary>
    private static AngleSharp.Dom.IElement FeeRow(IRenderedComponent<FinancialsFixedFees> fees, string service) =>
        fees.FindAll("td[data-label=Service]").First(td => td.TextContent.Trim() == service).ParentElement!;

    private async Task<(IRenderedComponent<MudDialogProvider>, IRenderedComponent<ClientServicesTab>)> FillNewServiceAsync(bool withRoleAndFrequencyType)
    {
        var dialogs = await SignInWithClientAsync();
        var contract = AddContract();
        var list = Store.Add("ContactLists", new JsonObject { ["clientId"] = _clientId, ["name"] = "Trustee board" });
        var tab = Render<ClientServicesTab>(ps => ps.Add(t => t.ClientId, _clientId));
        await Click(tab, "button:contains('Create')");
        // The "DP Role" label only appears in the create dialog, so waiting for it tells the test
        // that the dialog has opened.
        dialogs.WaitForElement("label:contains('DP Role')");

        await Choose(dialogs, "Contracts", contract.Num("id"));
        await Choose(dialogs, "Service category", 1);
        await Choose(dialogs, "Service", 1);
        await Type<int>(dialogs, "Frequency", "1");
        await Choose(dialogs, "Contact list", list.Num("id"));
        if (withRoleAndFrequencyType)
        {
            // The frequency-type select has an empty label; the first test expects its value 2 to
            // be stored as serviceFrequencyTypeId.
            await Choose(dialogs, "", 2);
            await Choose(dialogs, "DP Role", 3);
        }
        // Scoped to the dialog provider, so this hits the dialog's Create button and not the
        // tab's.
        await Click(dialogs, "button:contains('Create')");
        return (dialogs, tab);
    }

    [Fact]
    public async Task A_service_is_created_and_listed()
    {
        var (dialogs, tab) = await FillNewServiceAsync(withRoleAndFrequencyType: true);

        // The dialog counts as closed once its DP Role label is gone.
        dialogs.WaitForAssertion(() => Assert.Empty(dialogs.FindAll("label:contains('DP Role')")));
        var clientService = Assert.Single(Store.Table("ClientServices"));
        // Service 1, DP role 3 and frequency type 2 are the values chosen in FillNewServiceAsync;
        // the list should then show them as "Scheme actuary" and "Processor".
        Assert.Equal((1, 3, 2), (clientService.Num("serviceId"), clientService.Num("dpRoleId"), clientService.Num("serviceFrequencyTypeId")));
        var services = tab.FindComponent<ServicesList>();
        services.WaitForAssertion(() => Assert.Equal(["Scheme actuary"], Column(services, "Name")));
        Assert.Equal(["Processor"], Column(services, "DP Role"));
    }

    [Fact]
    public async Task A_service_with_no_DP_role_or_frequency_type_is_held_back_with_messages()
    {
        var (dialogs, _) = await FillNewServiceAsync(withRoleAndFrequencyType: false);

        // Without a DP role and frequency type the dialog stays open, shows both messages and
        // stores no row.
        dialogs.WaitForAssertion(() => Assert.Contains("Please select a DP role.", dialogs.Markup));
        Assert.Contains("Please select a frequency type.", dialogs.Markup);
        Assert.Empty(Store.Table("ClientServices"));
    }

    [Fact]
    public async Task A_contract_upload_stores_the_document_and_download_gives_the_same_bytes()
    {
        var dialogs = await SignInWithClientAsync();
        var tab = Render<ClientServicesTab>(ps => ps.Add(t => t.ClientId, _clientId));
        await Click(tab, "button:contains('Upload Contract')");
        dialogs.WaitForElement("label:contains('Date of contract')");

        dialogs.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(Pdf, "scheme-contract.pdf", contentType: "application/pdf"));
        // The read-only field shows the file name once the upload is taken, and Create must wait
        // for that.
        dialogs.WaitForAssertion(() => Assert.Equal("scheme-contract.pdf", dialogs.Find("input[readonly]").GetAttribute("value")));
        await Click(dialogs, "button:contains('Create')");

        tab.WaitForAssertion(() => Assert.Equal(["scheme-contract.pdf"], Column(tab, "Name")));
        var document = Assert.Single(Store.Table("Documents"));
        Assert.Equal(document.Num("id"), Assert.Single(Store.Table("Contracts")).Num("documentId"));

        await Click(tab, "button:contains('Download')");
        // WaitForAssertion retries until the JS call has happened; it is then verified again to
        // get the invocation and its arguments.
        tab.WaitForAssertion(() => JSInterop.VerifyInvoke("BlazorDownloadFile"));
        var download = JSInterop.VerifyInvoke("BlazorDownloadFile");
        // The first two arguments are the uploaded file name and MIME type; the third must be the
        // original bytes.
        Assert.Equal(new object[] { "scheme-contract.pdf", "application/pdf" }, download.Arguments.Take(2));
        Assert.Equal(Pdf, Assert.IsType<byte[]>(download.Arguments[2]));
    }

    [Fact]
    public async Task Editing_a_contract_without_a_new_file_keeps_its_document_and_date()
    {
        var dialogs = await SignInWithClientAsync();
        var contract = AddContract("2024-03-01T00:00:00");
        var documentId = contract.Num("documentId");
        var tab = Render<ClientServicesTab>(ps => ps.Add(t => t.ClientId, _clientId));
        // Waits for the contract row before clicking its Edit button.
        tab.WaitForElement("td:contains('contract.pdf')");
        await Click(tab, "button:contains('Edit')");
        dialogs.WaitForElement("button:contains('Update')");

        // The value is set through the checkbox's ValueChanged callback instead of a click on its
        // markup; FindComponent takes the first FACheckBox in the dialog.
        await dialogs.InvokeAsync(() => dialogs.FindComponent<FACheckBox<bool>>().Instance.ValueChanged.InvokeAsync(true));
        await Type<string>(dialogs, "Details", "Fee cap");
        await Click(dialogs, "button:contains('Update')");

        // The assertion reads the same object AddContract returned, so the test relies on the
        // update landing in that stored row.
        dialogs.WaitForAssertion(() => Assert.Equal("Fee cap", contract.Str("nonStandardContractDetails")));
        // An edit without a new file must keep the documentId and the date of contract, and must
        // add no second document.
        Assert.Equal(documentId, contract.Num("documentId"));
        Assert.StartsWith("2024-03-01", contract.Str("dateOfContract"));
        Assert.Single(Store.Table("Documents"));
    }

    [Fact]
    public async Task Edit_with_the_contract_date_ticked_takes_it_as_the_start_date()
    {
        var dialogs = await SignInWithClientAsync();
        var contract = AddContract("2024-03-04T00:00:00");
        var clientService = AddClientService(1);
        // Links the service to the contract and to a contact list after seeding, by changing the
        // stored row directly.
        clientService["contractId"] = contract.Num("id");
        clientService["contactListId"] = Store.Add("ContactLists", new JsonObject { ["clientId"] = _clientId, ["name"] = "Trustee board" }).Num("id");
        var tab = Render<ClientServicesTab>(ps => ps.Add(t => t.ClientId, _clientId));
        await Click(tab, "button:contains('View')");
        await Click(dialogs, "button:contains('Edit')");
        dialogs.WaitForElement("button:contains('Update')");

        // The dialog has more than one checkbox, so this one is picked by its "Use date of
        // contract" text.
        var useContractDate = dialogs.FindComponents<FACheckBox<bool>>().Single(c => c.Markup.Contains("Use date of contract"));
        await dialogs.InvokeAsync(() => useContractDate.Instance.ValueChanged.InvokeAsync(true));
        await Click(dialogs, "button:contains('Update')");

        // The service was seeded with a start date in 2025; ticking the box should replace it with
        // the contract date, 2024-03-04.
        dialogs.WaitForAssertion(() => Assert.StartsWith("2024-03-04", clientService.Str("startDate")));
    }

    [Fact]
    public async Task A_fixed_fee_is_added_edited_inline_and_deleted()
    {
        var dialogs = await SignInWithClientAsync();
        var clientService = AddClientService(1);
        var fees = Render<FinancialsFixedFees>(ps => ps.Add(f => f.ClientId, _clientId));
        // Editing must be enabled before the Add fixed fee, inline edit and delete buttons are
        // used.
        await Click(fees, "button:contains('Enable editing')");
        await Click(fees, "button:contains('Add fixed fee')");
        dialogs.WaitForElement("label:contains('Fixed fee:')");

        await Type<int>(dialogs, "Year:", "2025");
        await Choose(dialogs, "Service", clientService.Num("id"));
        await Type<decimal>(dialogs, "Fixed fee:", "1200");
        await Click(dialogs, "button:contains('Create')");
        // N2 formats under the current culture, so the expected text matches however the component
        // formats 1200.
        fees.WaitForAssertion(() => Assert.Contains($"{1200m:N2}", Column(fees, "Fixed fee").Single()));
        var fee = Assert.Single(Store.Table("FixedFees"));
        Assert.Equal((2025, 1), (fee.Num("year"), fee.Num("serviceId")));

        // In a fee row the last button opens the inline editor; once saved, the first button in
        // the row deletes.
        await fees.InvokeAsync(() => FeeRow(fees, "Scheme actuary").QuerySelectorAll("button").Last().Click());
        // While the inline editor is open, the fee input is the first input found inside a table
        // row.
        await fees.InvokeAsync(() => fees.Find("tr input").Change("1500"));
        await fees.InvokeAsync(() => fees.Find("tr input").Closest("tr")!.QuerySelector("button")!.Click());
        // The stored fixedFee is compared as the string "1500", the value typed into the input.
        fees.WaitForAssertion(() => Assert.Equal("1500", fee.Str("fixedFee")));
        fees.WaitForAssertion(() => Assert.Contains($"{1500m:N2}", Column(fees, "Fixed fee").Single()));

        await fees.InvokeAsync(() => FeeRow(fees, "Scheme actuary").QuerySelector("button")!.Click());
        // Deleting asks for confirmation; only after "Yes" is the row removed from FixedFees.
        await Click(dialogs, "button:contains('Yes')");
        fees.WaitForAssertion(() => Assert.Empty(Store.Table("FixedFees")));
    }

    [Fact]
    public async Task Add_year_copies_the_fees_with_the_rate_applied()
    {
        var dialogs = await SignInWithClientAsync();
        AddFee(AddClientService(1), 2025, 1000);
        AddFee(AddClientService(4), 2025, 2500.40m);
        var fees = Render<FinancialsFixedFees>(ps => ps.Add(f => f.ClientId, _clientId));
        await Click(fees, "button:contains('Enable editing')");
        await Click(fees, "button:contains('Add new year')");
        dialogs.WaitForElement("label:contains('Percentage')");

        await Type<decimal?>(dialogs, "Percentage:", "10");
        await Click(dialogs, "button:contains('Add year')");

        // The latest year is 2025, so adding a year should move the selection to 2026.
        fees.WaitForAssertion(() => Assert.Equal(2026, fees.Instance.SelectedYear));
        // At 10%, 1000 becomes 1100, and 2500.40 becomes 2750.44, yet 2750 is expected, so the
        // copied fees are expected in whole units.
        Assert.Equal([1100m, 2750m], Store.Table("FixedFees").Where(f => f.Num("year") == 2026).Select(f => f["fixedFee"]!.GetValue<decimal>()).Order());
        // The total for 2026 is 1100 + 2750 = 3850.
        fees.WaitForAssertion(() => Assert.Equal($"£{3850m:N2}", fees.Instance.TotalText));
    }

    [Fact]
    public async Task The_three_year_average_is_shown_from_the_stored_figures()
    {
        await SignInWithClientAsync();
        foreach (var (year, revenue) in new[] { (2021, 900), (2022, 1200), (2023, 1500), (2024, 2100) })
        {
            // Costs are 600 every year, so each profit figure is revenue minus 600.
            Store.Add("ActualYearEnds", new JsonObject { ["clientId"] = _clientId, ["companyYearEnd"] = year, ["revenue"] = revenue, ["costs"] = 600, ["wip"] = 1000 });
        }
        var page = Render<ViewClient>(ps => ps.Add(v => v.ClientId, _clientId.ToString()));
        await Click(page, ".mud-tab:contains('Financials')");
        var figures = page.WaitForComponent<FinancialsActualYearEnds>();
        figures.WaitForAssertion(() => Assert.Equal(["2021", "2022", "2023", "2024"], Column(figures, "CompanyYearEnd")));

        // The selector matches either button class; Click takes the first match to switch to the
        // averages view.
        await Click(figures, ".mud-toggle-icon-button, button.mud-icon-button");

        // Four years give two three-year windows: 2021 to 2023 and 2022 to 2024.
        figures.WaitForAssertion(() => Assert.Equal(["2021 - 2023", "2022 - 2024"], Column(figures, "Year range")));
        // Revenue averages are (900+1200+1500)/3 = 1200 and (1200+1500+2100)/3 = 1600; the profits
        // are 1200-600 = 600 and 1600-600 = 1000.
        Assert.Equal([$"£{1200:N0}", $"£{1600:N0}"], Column(figures, "Revenue"));
        Assert.Equal([$"£{600:N0}", $"£{1000:N0}"], Column(figures, "Profit"));
    }
}
