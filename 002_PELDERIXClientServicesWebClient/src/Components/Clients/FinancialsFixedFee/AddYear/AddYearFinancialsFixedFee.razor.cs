/*
 * Dialog form that creates a new fixed-fee year for a client, based on the year being viewed. On
 * initialization it builds a request model and an EditContext that is wired to client-side
 * validation. The render tree shows a loading placeholder until the model exists, then a form with
 * a percentage field and an Add year button. Submitting runs local validation first and then posts
 * the model to the API. A 400 reply is turned into field messages; any other reply notifies the
 * parent of the new year and closes the dialog.
 */
using System.Linq.Expressions;
using PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsFixedFee.AddYear.Model;
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsFixedFee.AddYear;

[Authorize(Policy = "IsEnabled")]
public class AddYearFinancialsFixedFee : ComponentBase
{
    // blazor dependancy injections
    [Inject] private AuthClient _authClient { get; set; }
    [Inject] private ISnackbar _snackbar { get; set; }
    [CascadingParameter() ] private MudDialogInstance _mudDialog { get; set; }

    // eventcallbacks
    [Parameter] public EventCallback<int> FinancialsFixedFeesUpdated { get; set; }

    // parameters
    [Parameter] public int ClientId { get; set; }
    [Parameter] public int ViewedYear { get; set; }
    /// <summary>
    /// Must not be null, because NextYearFromList enumerates it.
    /// </summary>
    [Parameter] public IEnumerable<int> ExistingYears { get; set; }

    // form specific variables
    private ValidationMessageStore _validationErrors;
    private readonly AddYearFinancialsFixedFeeValidator _validator = new();
    private EditContext _editContext;
    private Model.AddYearFinancialsFixedFee.Request _model;
    /// <summary>
    /// With no existing years this gives the calendar year after today's date; otherwise it gives
    /// one past the highest year in any order, so {2024, 2022} gives 2025.
    /// </summary>
    public int NextYearFromList
    {
        get
        {
            if (!ExistingYears.Any()) return DateTime.Now.Year + 1;

            return ExistingYears.OrderByDescending(x => x).First() + 1;
        }
    }

    // blazor on page loaded event
    protected override Task OnInitializedAsync()
    {
        // YearToAdd is fixed here from NextYearFromList, so later changes to ExistingYears alter
        // the displayed text but not the posted model.
        _model = new Model.AddYearFinancialsFixedFee.Request(ClientId, ViewedYear, NextYearFromList);
        _editContext = new(_model);
        // A field change validates only that property, while EditContext.Validate triggers the
        // full run; both write into _validationErrors.
        _editContext.OnValidationRequested += ValidateAllAsync;
        _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;
        // The store is bound to the EditContext, so it can only be created after the context
        // exists.
        _validationErrors = new(_editContext);

        return Task.CompletedTask;
    }

    // validation
    private async void ValidateAllAsync(object sender, ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);
    }
    private async void ValidateTheCurrentFieldAsync(object sender, FieldChangedEventArgs args)
    {
        await FrontEndValidation.RunForProperty(_validationErrors, _validator, _model, _editContext, args.FieldIdentifier);
    }

    // validation on submit, and add item to db
    private async Task<bool> RunValidationAndAddYearItemAsync()
    {
        // Server-side check and insert happen in this single post of the whole model.
        var response = await _authClient.PostAsJsonAsync("api/FinancialsFixedFee/AddYear/V1", _model, false);
        // Only a 400 counts as failure; any other status code makes this method return true.
        if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
        {
            // The store is replaced with the server's messages, and NotifyValidationStateChanged
            // makes the form redraw them.
            _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();

            return false;
        }

        return true;
    }

    // on formt submit, and validation is successful
    private async Task SubmitAsync()
    {
        // Raises OnValidationRequested, which runs ValidateAllAsync, and returns true only when
        // the context holds no validation messages.
        bool isValid = _editContext.Validate();

        if (isValid)
        {
            // The API is called only after the local check has passed.
            isValid = await RunValidationAndAddYearItemAsync();
        }

        if (isValid)
        {
            _snackbar.Add($"New fixed fee year successfully created.", Severity.Success);
            // The parent receives the created year before the dialog is closed.
            await FinancialsFixedFeesUpdated.InvokeAsync(_model.YearToAdd);
            _mudDialog.Close();
        }
    }

    // page layout
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Until OnInitializedAsync has set the model, only a loading indicator is drawn.
        if (_model is null)
        {
            builder.OpenComponent<Loading>(0);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<EditForm>(1);
        builder.AddComponentParameter(2, "EditContext", _editContext);
        // Form submission and the Add year button's OnClick both lead to SubmitAsync.
        builder.AddComponentParameter(3, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
        // The form body ignores the context argument and draws from the component's own fields.
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => BuildForm(formBuilder)));
        builder.CloseComponent();
    }

    // form content
    private void BuildForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.body1);
        builder.AddComponentParameter(2, "Class", "pb-2");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(textBuilder =>
        {
            textBuilder.AddContent(0, "Create a new set of figures for ");
            // Recomputed from ExistingYears on each render rather than read from _model.YearToAdd.
            textBuilder.AddContent(1, NextYearFromList);
            textBuilder.AddContent(2, " based on the data for ");
            textBuilder.AddContent(3, ViewedYear);
            textBuilder.AddContent(4, ". You can specify an increase rate to apply and figures will be increased by this and rounded to the nearest £1.");
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudGrid>(4);
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(gridBuilder =>
        {
            gridBuilder.OpenComponent<MudItem>(0);
            gridBuilder.AddComponentParameter(1, "xs", 12);
            gridBuilder.AddComponentParameter(2, "md", 4);
            gridBuilder.AddComponentParameter(3, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<FATextField<decimal?>>(0);
                itemBuilder.AddComponentParameter(1, "StyleVariant", FAVariant.Primary);
                // For ties the field to the Percentage FieldIdentifier, so validation messages for
                // that property appear under it.
                itemBuilder.AddComponentParameter(2, "For", (Expression<Func<decimal?>>)(() => _model.Percentage));
                itemBuilder.AddComponentParameter(3, "Label", "Percentage:");
                itemBuilder.AddComponentParameter(4, "Adornment", Adornment.End);
                itemBuilder.AddComponentParameter(5, "AdornmentText", "%");
                itemBuilder.AddComponentParameter(6, "Value", _model.Percentage);
                // Value and ValueChanged together form a manual two-way binding of the percentage.
                itemBuilder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, (decimal? value) => { _model.Percentage = value; }));
                itemBuilder.CloseComponent();
            }));
            gridBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(6);
        builder.AddComponentParameter(7, "Class", "d-flex justify-end flex-grow-1 gap-4 mt-4");
        builder.AddComponentParameter(8, "Elevation", 0);
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(paperBuilder =>
        {
            paperBuilder.OpenComponent<MudItem>(0);
            paperBuilder.AddComponentParameter(1, "xs", 12);
            paperBuilder.AddComponentParameter(2, "md", 4);
            paperBuilder.AddComponentParameter(3, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<FAButton>(0);
                itemBuilder.AddComponentParameter(1, "Color", Color.Success);
                itemBuilder.AddComponentParameter(2, "StartIcon", Icons.Material.Filled.Add);
                // The button calls SubmitAsync directly instead of submitting the EditForm.
                itemBuilder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitAsync));
                itemBuilder.AddComponentParameter(4, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(0, "Add year");
                }));
                itemBuilder.CloseComponent();
            }));
            paperBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
