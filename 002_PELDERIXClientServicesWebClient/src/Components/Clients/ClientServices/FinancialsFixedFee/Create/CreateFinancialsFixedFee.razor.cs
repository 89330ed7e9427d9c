/*
 * Blazor dialog form that creates a fixed fee entry for one year on a client service. On
 * initialization it fetches a request for the client from the API, sets the service id from the
 * parameter, and wraps the request in an EditContext whose validation events run the client-side
 * validator. A loading view shows until that request arrives. Submitting, by form submit or the
 * Create button, validates locally and then posts the request. A 400 reply becomes field messages;
 * any other reply shows a snackbar, invokes the parent callback and closes the dialog.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsFixedFee.Create.Model;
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
using System.Linq.Expressions;
using System.Net;
using CreateFinancialsFixedFeeModel = PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsFixedFee.Create.Model.CreateFinancialsFixedFee;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.FinancialsFixedFee.Create;

[Authorize(Policy = "IsEnabled")]
public class CreateFinancialsFixedFee : ComponentBase
{
    /// <summary>
    /// One validator instance is shared by the whole-form and per-field handlers for the
    /// component's lifetime.
    /// </summary>
    private readonly CreateFinancialsFixedFeeValidator _validator = new CreateFinancialsFixedFeeValidator();

    /// <summary>
    /// Holds the messages shown against fields. It is created for the EditContext after the
    /// handlers are attached, and replaced when the server returns 400.
    /// </summary>
    private ValidationMessageStore? _validationErrors;

    /// <summary>
    /// Built in OnInitializedAsync around _model, so it has no value before initialization.
    /// </summary>
    private EditContext _editContext;

    [Inject]
    private ISnackbar _snackbar { get; set; }

    [Inject]
    private AuthClient _authClient { get; set; }

    /// <summary>
    /// Dialog that hosts this form; SubmitAsync closes it after a successful create.
    /// </summary>
    [CascadingParameter]
    private MudDialogInstance? _mudDialog { get; set; }

    /// <summary>
    /// Raised after a successful post and before the dialog closes, so the parent can refresh.
    /// </summary>
    [Parameter]
    public EventCallback FinancialsFixedFeeAdded { get; set; }

    [Parameter]
    public int ClientId { get; set; }

    [Parameter]
    public int ClientServiceId { get; set; }

    /// <summary>
    /// Stays null until the GET in OnInitializedAsync completes; BuildRenderTree shows Loading
    /// while it is null.
    /// </summary>
    private CreateFinancialsFixedFeeModel.Request? _model;

    #region lifecycle methods

    protected override async Task OnInitializedAsync()
    {
        // The server supplies the starting request for the given client id. Only ClientServiceId
        // is then overwritten from the parameter.
        _model = await _authClient.GetFromJsonAsync<CreateFinancialsFixedFeeModel.Request>($"api/FinancialsFixedFee/Create/V1?clientid={ClientId}");
        _model.ClientServiceId = ClientServiceId;
        // The EditContext must wrap the fetched instance. The form fields and the validator both
        // read this same object.
        _editContext = new EditContext(_model);
        // Validate() raises OnValidationRequested, which runs the full-model check, and every
        // field edit raises OnFieldChanged, which runs the single-field check.
        _editContext.OnValidationRequested += ValidateAllAsync;
        _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;
        _validationErrors = new ValidationMessageStore(_editContext);
    }

    #endregion

    #region validation

    /// <summary>
    /// Runs every rule of the validator over _model and records the failures in _validationErrors
    /// for the form to show.
    /// </summary>
    private async void ValidateAllAsync(object sender, ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run<CreateFinancialsFixedFeeModel.Request>(_validationErrors, _validator, _model, _editContext);
    }

    /// <summary>
    /// Checks only the property named by the changed FieldIdentifier, so editing Year does not
    /// refresh FixedFee's messages.
    /// </summary>
    private async void ValidateTheCurrentFieldAsync(object sender, FieldChangedEventArgs args)
    {
        await FrontEndValidation.RunForProperty(_validationErrors, _validator, _model, _editContext, args.FieldIdentifier);
    }
    #endregion

    #region handlers

    /// <summary>
    /// Posts the current model. Only a 400 status is treated as rejection; any other status, such
    /// as 200 or 500, returns true.
    /// </summary>
    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        HttpResponseMessage response = await _authClient.PostAsJsonAsync("api/FinancialsFixedFee/Create/V1", _model);
        if (response.StatusCode == HttpStatusCode.BadRequest)
        {
            // Maps the response's validation errors onto fields of _editContext.
            // NotifyValidationStateChanged then makes the form redraw with the server's messages.
            _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Shared by EditForm's OnSubmit and the button's OnClick, so both paths run the same
    /// local-then-server checks.
    /// </summary>
    private async Task SubmitAsync()
    {
        // Local validation gates the post, so the server is only called when the client-side rules
        // pass.
        bool isValid = _editContext.Validate();
        if (isValid)
        {
            isValid = await RunValidationAndCreateItemAsync();
        }
        if (isValid)
        {
            // The success steps run only if both checks passed: the notice, then the parent
            // callback, then closing the dialog.
            _snackbar.Add("Financials fixed fee successfully added.", Severity.Success, null, "");
            await FinancialsFixedFeeAdded.InvokeAsync();
            _mudDialog.Close();
        }
    }
    #endregion

    #region layout

    /// <summary>
    /// Components and attributes use fixed sequence numbers so Blazor can match each one across
    /// renders. Numbers 17 and 29 are skipped.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // During the first render _model is still null while the GET is pending, so only the
        // Loading component is emitted.
        if (_model != null)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, "EditContext", _editContext);
            // EditForm's submit reuses SubmitAsync; the form takes its EditContext directly rather
            // than a Model.
            builder.AddComponentParameter(2, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<MudGrid>(4);
                formBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    gridBuilder.OpenComponent<MudItem>(6);
                    gridBuilder.AddComponentParameter(7, "xs", 12);
                    gridBuilder.AddComponentParameter(8, "md", 4);
                    gridBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        // Year field: two-way binding through Value and ValueChanged. The For
                        // expression ties its messages to _model.Year.
                        itemBuilder.OpenComponent<FATextField<int>>(10);
                        itemBuilder.AddComponentParameter(11, "StyleVariant", FAVariant.Tertiary);
                        // The For expression names _model.Year as the field, so validation
                        // messages for Year appear under this input.
                        itemBuilder.AddComponentParameter(12, "For", (Expression<Func<int>>)(() => _model.Year));
                        itemBuilder.AddComponentParameter(13, "Label", "Year:");
                        itemBuilder.AddComponentParameter(14, "Placeholder", "Year");
                        itemBuilder.AddComponentParameter(15, "Value", _model.Year);
                        // ValueChanged writes the typed input straight into the model. The next
                        // render passes it back as Value.
                        itemBuilder.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { _model.Year = value; }));
                        itemBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();

                    gridBuilder.OpenComponent<MudItem>(18);
                    gridBuilder.AddComponentParameter(19, "xs", 12);
                    gridBuilder.AddComponentParameter(20, "md", 4);
                    gridBuilder.AddAttribute(21, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        // Fixed fee field, built the same way as Year but typed as decimal.
                        itemBuilder.OpenComponent<FATextField<decimal>>(22);
                        itemBuilder.AddComponentParameter(23, "StyleVariant", FAVariant.Tertiary);
                        itemBuilder.AddComponentParameter(24, "For", (Expression<Func<decimal>>)(() => _model.FixedFee));
                        itemBuilder.AddComponentParameter(25, "Label", "Fixed fee:");
                        itemBuilder.AddComponentParameter(26, "Placeholder", "Fixed fee");
                        itemBuilder.AddComponentParameter(27, "Value", _model.FixedFee);
                        itemBuilder.AddComponentParameter(28, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => { _model.FixedFee = value; }));
                        itemBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();

                formBuilder.OpenComponent<MudPaper>(30);
                formBuilder.AddComponentParameter(31, "Class", "d-flex justify-end flex-grow-1 gap-4 mt-4");
                formBuilder.AddComponentParameter(32, "Elevation", 0);
                formBuilder.AddAttribute(33, "ChildContent", (RenderFragment)(paperBuilder =>
                {
                    paperBuilder.OpenComponent<MudItem>(34);
                    paperBuilder.AddComponentParameter(35, "xs", 12);
                    paperBuilder.AddComponentParameter(36, "md", 3);
                    paperBuilder.AddAttribute(37, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenComponent<FAButton>(38);
                        itemBuilder.AddComponentParameter(39, "Color", Color.Success);
                        itemBuilder.AddComponentParameter(40, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
                        // The Create button calls SubmitAsync directly with mouse event args,
                        // outside EditForm's own submit.
                        itemBuilder.AddComponentParameter(41, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitAsync));
                        itemBuilder.AddAttribute(42, "ChildContent", (RenderFragment)(buttonBuilder =>
                        {
                            buttonBuilder.AddContent(43, "Create");
                        }));
                        itemBuilder.CloseComponent();
                    }));
                    paperBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            // Returning here keeps the Loading component out of the tree once the form is built.
            return;
        }
        builder.OpenComponent<Loading>(44);
        builder.CloseComponent();
    }

    #endregion
}
