/*
 * Dialog form that creates a fixed fee for one client service in one year. On initialisation it
 * loads a pre-filled request from the create endpoint and proposes the year after the latest
 * existing one. It also wires an EditContext to the FluentValidation validator below, so the whole
 * form and each changed field are checked. Changing the year re-queries that year's fees and hides
 * the services that already have one; if none remain, a message replaces the inputs and the Create
 * button. Submitting validates locally and posts the model, maps a BadRequest back onto the
 * fields, and on success notifies the parent with the year and closes the dialog.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Library.Validation;
using FluentValidation;
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsFixedFee.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsFixedFee.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.View.Model;
using PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsFixedFee.View.Model.View;
using Request = PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsFixedFee.Create.Model.CreateFinancialsFixedFee.Request;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsFixedFee.Create;

[Authorize("IsEnabled")]
public class CreateFinancialsFixedFee : ComponentBase
{
    [Inject] private AuthClient _authClient { get; set; } = null!;

    [Inject] private ISnackbar _snackbar { get; set; } = null!;

    /// <summary>
    /// Dialog instance supplied by the enclosing MudBlazor dialog; it is closed only after a
    /// successful create.
    /// </summary>
    [CascadingParameter] private MudDialogInstance _mudDialog { get; set; } = null!;

    /// <summary>
    /// Invoked with the year of the newly created fee once the post succeeds.
    /// </summary>
    [Parameter] public EventCallback<int> FinancialsFixedFeeAdded { get; set; } = default!;

    [Parameter] public int ClientId { get; set; } = default!;
    
    [Parameter] public int ViewedYear { get; set; } = default!;

    /// <summary>
    /// Years that already have fees; used only to propose the default year in NextYearFromList.
    /// </summary>
    [Parameter] public IEnumerable<int> ExistingYears { get; set; } = default!;

    /// <summary>
    /// Full service list from the initial load. Year filtering always starts from this copy rather
    /// than from _model.ClientServices, so a service hidden for one year reappears when another
    /// year is chosen.
    /// </summary>
    private IEnumerable<ViewClientService.Response> _allClientServices = default!;

    /// <summary>
    /// Holds the field messages shown by the form; replaced with the server's errors after a
    /// BadRequest.
    /// </summary>
    private ValidationMessageStore _validationErrors = null!;
    private EditContext _editContext = null!;

    /// <summary>
    /// Latest existing year plus one, e.g. {2022, 2024, 2023} gives 2025; with no existing years it
    /// falls back to the current year plus one.
    /// </summary>
    public int NextYearFromList => !ExistingYears.Any()
        ? DateTime.Now.Year + 1
        : ExistingYears.OrderByDescending(x => x).First() + 1;

    private readonly CreateFinancialsFixedFeeValidator _validator = new();

    private Request _model = default!;

    protected override async Task OnInitializedAsync()
    {
        // Until this request completes, _model is null and BuildRenderTree shows the Loading
        // component instead of the form.
        _model = await _authClient.GetFromJsonAsync<Request>($"api/FinancialsFixedFee/Create/V1?clientid={ClientId}")!;

        // Overrides whatever year the server put in the request with the proposed next year.
        _model.Year = NextYearFromList;

        _allClientServices = _model.ClientServices;

        // Must come after _model is assigned, because the EditContext binds to that instance and
        // the handlers and message store below depend on it.
        _editContext = new EditContext(_model);

        // Validate() in SubmitAsync raises OnValidationRequested, and NotifyFieldChanged in
        // YearValueChangeAsync raises OnFieldChanged.
        _editContext.OnValidationRequested += ValidateAllAsync;
        _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;

        _validationErrors = new ValidationMessageStore(_editContext);
    }

    /// <summary>
    /// Runs every rule of the validator against the model and writes the results into the message
    /// store.
    /// </summary>
    private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args) =>
        await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);

    /// <summary>
    /// Runs only the rules for the field that changed, so untouched fields show no messages yet.
    /// </summary>
    private async void ValidateTheCurrentFieldAsync(object? sender, FieldChangedEventArgs args) =>
        await FrontEndValidation.RunForProperty(_validationErrors, _validator, _model, _editContext,
            args.FieldIdentifier);

    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        // Posts the whole model, including the ClientServices list currently on it.
        var response =  await _authClient.PostAsJsonAsync("api/FinancialsFixedFee/Create/V1", _model);

        // Only a 400 counts as failure; any other status code falls through and returns true.
        if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
        {
            // Maps the response's errors onto the model's fields; NotifyValidationStateChanged
            // then makes the form re-render the messages.
            _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
            
            _editContext.NotifyValidationStateChanged();

            return false;
        }

        return true;
    }

    private async Task SubmitAsync()
    {
        // Raises OnValidationRequested, so the client-side rules run before any request is sent.
        var valid = _editContext.Validate();

        if (valid)
            valid = await RunValidationAndCreateItemAsync();

        if (valid)
        {
            _snackbar.Add("Financials fixed fee successfully added.", MudBlazor.Severity.Success);
            await FinancialsFixedFeeAdded.InvokeAsync(_model.Year);
            _mudDialog.Close();
        }
    }

    /// <summary>
    /// Bound to the year field's ValueChanged. It updates the model, validates the year, and if the
    /// year is valid it narrows the selectable services to those with no fee in that year.
    /// </summary>
    public async Task YearValueChangeAsync(int year)
    {
        _model.Year = year;

        // Resolves the "Year" field identifier on the model bound to the edit context.
        var yearField = _editContext.Field(nameof(_model.Year));
        _editContext.NotifyFieldChanged(yearField);

        // Skips the fee lookup when the year has validation messages, e.g. a three-digit year like
        // 202.
        if (!_editContext.GetValidationMessages(yearField).Any())
        {
            // Requests one page of up to 500 fees for this client and year.
            var urlFinancialsFixedFees =
                $"api/FinancialsFixedFee/ViewAllByClientAndByYear/V1?clientId={ClientId}&year={year}&page=0&pageSize=500";

            var allExistingFinancialsFixedFees = await _authClient.GetFromJsonAsync<ViewAllFinancialsFixedFees.Response>(urlFinancialsFixedFees)!;

            var existingFixedFeeServiceIds = allExistingFinancialsFixedFees.FinancialsFixedFees.Select(x => x.ClientServiceId);

            // Example: services with Id 1, 2 and 3, and fees in the chosen year for
            // ClientServiceId 2, leave services 1 and 3 selectable.
            _model.ClientServices = _allClientServices.Where(x => !existingFixedFeeServiceIds.Contains(x.Id));
        }
        
        // Re-renders so that either the service select or the "already exists" message reflects
        // the filtered list.
        StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // First render happens before OnInitializedAsync finishes its request, so the model can
        // still be null here.
        if (_model == null)
        {
            builder.OpenComponent<Loading>(73);
            builder.CloseComponent();
            return;
        }

        // Each sequence number is tied to one position in this method; Loading uses 73 so it does
        // not clash with any of them.
        builder.OpenComponent<EditForm>(0);
        builder.AddAttribute(1, "EditContext", _editContext);
        builder.AddAttribute(2, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
        builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
        {
            formBuilder.OpenComponent<MudGrid>(4);
            formBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<MudItem>(6);
                gridBuilder.AddAttribute(7, "xs", 12);
                gridBuilder.AddAttribute(8, "md", 4);
                gridBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<FATextField<int>>(10);
                    itemBuilder.AddAttribute(11, "StyleVariant", FAVariant.Primary);
                    itemBuilder.AddAttribute(12, "For", (Expression<Func<int>>)(() => _model.Year));
                    itemBuilder.AddAttribute(13, "Label", "Year:");
                    itemBuilder.AddAttribute(14, "Placeholder", "Year");
                    itemBuilder.AddAttribute(15, "Value", _model.Year);
                    itemBuilder.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<int>(this, YearValueChangeAsync));
                    itemBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();

                // When every service already has a fee for the year, the message branch below
                // replaces the service select and the fee field.
                if (_model.ClientServices.Any())
                {
                    gridBuilder.OpenComponent<MudItem>(17);
                    gridBuilder.AddAttribute(18, "xs", 12);
                    gridBuilder.AddAttribute(19, "md", 4);
                    gridBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenComponent<FASelect<int>>(21);
                        itemBuilder.AddAttribute(22, "StyleVariant", FAVariant.Primary);
                        itemBuilder.AddAttribute(23, "For", (Expression<Func<int>>)(() => _model.ClientServiceId));
                        itemBuilder.AddAttribute(24, "Label", "Service");
                        itemBuilder.AddAttribute(25, "Value", _model.ClientServiceId);
                        itemBuilder.AddAttribute(26, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { _model.ClientServiceId = value; }));
                        itemBuilder.AddAttribute(27, "ChildContent", (RenderFragment)(selectBuilder =>
                        {
                            // Disabled placeholder with value 0; a ClientServiceId of 0 fails
                            // NotEmpty, so the user must pick a real service.
                            selectBuilder.OpenComponent<MudSelectItem<int>>(28);
                            selectBuilder.AddAttribute(29, "Value", 0);
                            selectBuilder.AddAttribute(30, "Disabled", true);
                            selectBuilder.AddAttribute(31, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(32, "Please select")));
                            selectBuilder.CloseComponent();

                            foreach (var item in _model.ClientServices)
                            {
                                selectBuilder.OpenComponent<MudSelectItem<int>>(33);
                                selectBuilder.AddAttribute(34, "Value", item.Id);
                                // Example: ServiceOtherName "Payroll extra" with ServiceName
                                // "Payroll" shows "Payroll extra (Payroll)"; without an other name
                                // only "Payroll" shows.
                                selectBuilder.AddAttribute(35, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(36,
                                    !string.IsNullOrEmpty(item.ServiceOtherName)
                                        ? item.ServiceOtherName + " (" + item.ServiceName + ")"
                                        : item.ServiceName)));
                                selectBuilder.CloseComponent();
                            }
                        }));
                        itemBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();

                    gridBuilder.OpenComponent<MudItem>(38);
                    gridBuilder.AddAttribute(39, "xs", 12);
                    gridBuilder.AddAttribute(40, "md", 4);
                    gridBuilder.AddAttribute(41, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenComponent<FATextField<decimal>>(42);
                        itemBuilder.AddAttribute(43, "StyleVariant", FAVariant.Primary);
                        itemBuilder.AddAttribute(44, "For", (Expression<Func<decimal>>)(() => _model.FixedFee));
                        itemBuilder.AddAttribute(45, "Label", "Fixed fee:");
                        itemBuilder.AddAttribute(46, "Placeholder", "Fixed fee");
                        itemBuilder.AddAttribute(47, "Value", _model.FixedFee);
                        itemBuilder.AddAttribute(48, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => { _model.FixedFee = value; }));
                        itemBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();
                }
                else
                {
                    gridBuilder.OpenComponent<MudItem>(49);
                    gridBuilder.AddAttribute(50, "xs", 12);
                    gridBuilder.AddAttribute(51, "md", 8);
                    gridBuilder.AddAttribute(52, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenComponent<MudText>(53);
                        itemBuilder.AddAttribute(54, "Typo", Typo.body1);
                        itemBuilder.AddAttribute(55, "ChildContent", (RenderFragment)(textBuilder =>
                        {
                            textBuilder.AddContent(56, "A fixed fee already exists for every service for the year ");
                            textBuilder.AddContent(57, _model.Year);
                            textBuilder.AddContent(58, ". Please enter a different year, or edit the existing fixed fees.");
                        }));
                        itemBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();
                }
            }));
            formBuilder.CloseComponent();

            // The Create button is rendered only when at least one service remains selectable.
            if (_model.ClientServices.Any())
            {
                formBuilder.OpenComponent<MudPaper>(59);
                formBuilder.AddAttribute(60, "Class", "d-flex justify-end flex-grow-1 gap-4 mt-4");
                formBuilder.AddAttribute(61, "Elevation", 0);
                formBuilder.AddAttribute(62, "ChildContent", (RenderFragment)(paperBuilder =>
                {
                    paperBuilder.OpenComponent<MudItem>(63);
                    paperBuilder.AddAttribute(64, "xs", 12);
                    paperBuilder.AddAttribute(65, "md", 3);
                    paperBuilder.AddAttribute(66, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenComponent<FAButton>(67);
                        itemBuilder.AddAttribute(68, "Color", Color.Success);
                        itemBuilder.AddAttribute(69, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
                        // Clicking calls SubmitAsync directly rather than through the form's
                        // OnSubmit; both paths run the same validation and post.
                        itemBuilder.AddAttribute(70, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitAsync));
                        itemBuilder.AddAttribute(71, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(72, "Create")));
                        itemBuilder.CloseComponent();
                    }));
                    paperBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}

public class CreateFinancialsFixedFeeValidator : AbstractFormValidator<Request>
{
    public CreateFinancialsFixedFeeValidator()
    {
        // NotEmpty on an int rejects 0. The Must rule counts the characters of the number, so 2025
        // passes and 999 fails.
        RuleFor(x => x.Year)
            .NotEmpty().WithMessage("Please enter a year.")
            .Must(x => x.ToString().Length == 4).WithMessage("Please enter a 4 digit year.");

        // NotEmpty on a decimal rejects 0m, so a fee of zero is refused.
        RuleFor(x => x.FixedFee)
            .NotEmpty().WithMessage("Please enter a fixed fee.");

        // Rejects 0, the value of the disabled "Please select" item.
        RuleFor(x => x.ClientServiceId)
            .NotEmpty().WithMessage("Please choose a client service.");
    }
}
