/*
 * Blazor dialog form that edits an existing fixed fee for a client, plus the FluentValidation
 * rules it uses. Initialization first creates an empty request and EditContext so the form can
 * render at once. It then GETs the stored fee by fee id and client id, replacing _model when the
 * reply succeeds. Field edits and submits run the validator through the EditContext events.
 * Submitting posts the model; a 400 reply becomes field messages, and any other reply shows a
 * success snackbar, notifies the parent and closes the dialog.
 */
using System.Linq.Expressions;
using System.Net;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.FinancialsFixedFee.Edit.Model;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Validation;
using FluentValidation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.FinancialsFixedFee.Edit;

[Authorize(Policy = "IsEnabled")]
public class EditFinancialsFixedFee : ComponentBase
{
    /// <summary>
    /// The validator is the EditFinancialsFixedFeeValidator class further down this file, shared by
    /// both validation handlers.
    /// </summary>
    private readonly EditFinancialsFixedFeeValidator _validator = new EditFinancialsFixedFeeValidator();

    /// <summary>
    /// Message store bound to _editContext. It is replaced by the server's errors on a 400 reply.
    /// </summary>
    private ValidationMessageStore? _validationErrors;

    private EditContext _editContext;

    [Inject]
    private ISnackbar _snackbar { get; set; }

    [Inject]
    private PELDERIX.ClientServices.Web.Client.HttpClients.AuthClient _authClient { get; set; }

    /// <summary>
    /// Invoked after a successful post so the parent can reload its list before the dialog closes.
    /// </summary>
    [Parameter]
    public EventCallback FinancialsFixedFeeUpdated { get; set; }

    [Parameter]
    public int FixedFeeId { get; set; }

    [Parameter]
    public int ClientId { get; set; }

    /// <summary>
    /// Host dialog, closed after a successful update.
    /// </summary>
    [CascadingParameter]
    private MudDialogInstance? _mudDialog { get; set; }

    private PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.FinancialsFixedFee.Edit.Model.EditFinancialsFixedFee.Request? _model;

    #region lifecycle methods

    protected override async Task OnInitializedAsync()
    {
        // An empty Request is created before any await. BuildRenderTree has no null check and
        // reads _model.Year and _model.FixedFee on the first render, while the GET is still
        // pending.
        _model = new Model.EditFinancialsFixedFee.Request();
        _editContext = new EditContext(_model);
        // Attaching the handlers before creating the message store matches the create form. Both
        // handlers read _model and _validationErrors when they fire.
        _editContext.OnValidationRequested += ValidateAllAsync;
        _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;
        _validationErrors = new ValidationMessageStore(_editContext);
        // Loads the stored fee using both the fee id and the client id as query values.
        HttpResponseMessage response = await _authClient.GetAsync($"api/FinancialsFixedFee/Edit/v1?fixedFeeId={FixedFeeId}&clientId={ClientId}");
        // If the GET fails, the empty Request created above stays in place, with Year 0 and
        // FixedFee 0.
        if (response.IsSuccessStatusCode)
        {
            // Replaces _model with the deserialized server copy. The input fields then bind to it
            // on the next render.
            _model = await response.Content.ReadFromJsonAsync<Model.EditFinancialsFixedFee.Request>();
        }
    }

    #endregion

    #region validation

    /// <summary>
    /// Full-model validation triggered by _editContext.Validate(); failures go into
    /// _validationErrors.
    /// </summary>
    private async void ValidateAllAsync(object sender, ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run<Model.EditFinancialsFixedFee.Request>(_validationErrors, _validator, _model, _editContext);
    }

    /// <summary>
    /// Validates the one property that changed, identified by args.FieldIdentifier.
    /// </summary>
    private async void ValidateTheCurrentFieldAsync(object sender, FieldChangedEventArgs args)
    {
        await FrontEndValidation.RunForProperty<Model.EditFinancialsFixedFee.Request>(_validationErrors, _validator, _model, _editContext, args.FieldIdentifier);
    }

    #endregion

    #region handlers

    /// <summary>
    /// Posts the edited model to the edit endpoint. Only a 400 reply is a rejection; every other
    /// status returns true.
    /// </summary>
    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        HttpResponseMessage response = await _authClient.PostAsJsonAsync("api/FinancialsFixedFee/Edit/v1", _model);
        if (response.StatusCode == HttpStatusCode.BadRequest)
        {
            // Server validation errors are mapped onto the EditContext's fields, and the form is
            // told to redraw its messages.
            _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reached from both EditForm submit and the Update button click.
    /// </summary>
    private async Task SubmitAsync()
    {
        // The server call is made only when local validation passes, and the success steps only
        // when both checks pass.
        bool isValid = _editContext.Validate();
        if (isValid)
        {
            isValid = await RunValidationAndCreateItemAsync();
        }
        if (isValid)
        {
            // Order on success: show the notice, await the parent callback, then close the dialog.
            _snackbar.Add("Financials fixed fee successfully updated.", MudBlazor.Severity.Success, null, "");
            await FinancialsFixedFeeUpdated.InvokeAsync();
            _mudDialog.Close();
        }
    }
    #endregion

    #region layout

    /// <summary>
    /// Same layout as the create form, minus the placeholders: a grid with Year and Fixed fee
    /// inputs, then a right-aligned Update button. Sequence numbers are constants per source
    /// position, with 16 and 27 unused.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "EditContext", _editContext);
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
                    itemBuilder.OpenComponent<FATextField<int>>(10);
                    itemBuilder.AddComponentParameter(11, "StyleVariant", FAVariant.Tertiary);
                    // Binds validation messages for Year to this input through the For expression.
                    itemBuilder.AddComponentParameter(12, "For", (Expression<Func<int>>)(() => _model.Year));
                    itemBuilder.AddComponentParameter(13, "Label", "Year:");
                    itemBuilder.AddComponentParameter(14, "Value", _model.Year);
                    // Edits write straight into _model, which on the first render is the empty
                    // Request.
                    itemBuilder.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { _model.Year = value; }));
                    itemBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<MudItem>(17);
                gridBuilder.AddComponentParameter(18, "xs", 12);
                gridBuilder.AddComponentParameter(19, "md", 4);
                gridBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<FATextField<decimal>>(21);
                    itemBuilder.AddComponentParameter(22, "StyleVariant", FAVariant.Tertiary);
                    itemBuilder.AddComponentParameter(23, "For", (Expression<Func<decimal>>)(() => _model.FixedFee));
                    itemBuilder.AddComponentParameter(24, "Label", "Fixed fee:");
                    itemBuilder.AddComponentParameter(25, "Value", _model.FixedFee);
                    // Writes the decimal fee into the model; an input of 0 later fails the
                    // NotEmpty rule.
                    itemBuilder.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => { _model.FixedFee = value; }));
                    itemBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            formBuilder.CloseComponent();

            formBuilder.OpenComponent<MudPaper>(28);
            formBuilder.AddComponentParameter(29, "Class", "d-flex justify-end flex-grow-1 gap-4 mt-4");
            formBuilder.AddComponentParameter(30, "Elevation", 0);
            formBuilder.AddAttribute(31, "ChildContent", (RenderFragment)(paperBuilder =>
            {
                paperBuilder.OpenComponent<MudItem>(32);
                paperBuilder.AddComponentParameter(33, "xs", 12);
                paperBuilder.AddComponentParameter(34, "md", 3);
                paperBuilder.AddAttribute(35, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<FAButton>(36);
                    itemBuilder.AddComponentParameter(37, "Color", Color.Success);
                    itemBuilder.AddComponentParameter(38, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>");
                    // The button calls SubmitAsync directly, the same handler as the form's
                    // OnSubmit.
                    itemBuilder.AddComponentParameter(39, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitAsync));
                    itemBuilder.AddAttribute(40, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(41, "Update");
                    }));
                    itemBuilder.CloseComponent();
                }));
                paperBuilder.CloseComponent();
            }));
            formBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    #endregion
}

/// <summary>
/// Client-side rules for the edit request, run through FrontEndValidation by the component's
/// handlers.
/// </summary>
public class EditFinancialsFixedFeeValidator : AbstractFormValidator<Model.EditFinancialsFixedFee.Request>
{
    public EditFinancialsFixedFeeValidator()
    {
        // For an int, NotEmpty rejects the default 0. The Must rule checks the digit string
        // length: 2024 gives "2024", four characters, and passes; 202 gives three characters and
        // fails.
        base.RuleFor((PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.FinancialsFixedFee.Edit.Model.EditFinancialsFixedFee.Request x) => x.Year).NotEmpty<PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.FinancialsFixedFee.Edit.Model.EditFinancialsFixedFee.Request, int>().WithMessage("Please enter a year.").Must((int x) => x.ToString().Length == 4)
            .WithMessage("Please enter a 4 digit year.");
        // For a decimal, NotEmpty rejects 0, so a fee of 0 shows "Please enter a fixed fee."
        base.RuleFor((PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.FinancialsFixedFee.Edit.Model.EditFinancialsFixedFee.Request x) => x.FixedFee).NotEmpty<PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.FinancialsFixedFee.Edit.Model.EditFinancialsFixedFee.Request, decimal>().WithMessage("Please enter a fixed fee.");
    }
}
