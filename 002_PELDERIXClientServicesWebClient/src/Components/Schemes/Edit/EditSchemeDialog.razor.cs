/*
 * Loads one scheme by SchemeId from the API when the component initialises and edits it in a
 * hand-built MudBlazor form, showing a Loading component until the data arrives. On a successful
 * load the request model gets an EditContext, a ValidationMessageStore and two handlers: one
 * validates the whole model, the other validates just the field that changed. Submitting runs that
 * client-side validation first, then posts a copy of the model and turns a 400 response into field
 * messages. On success the dialog closes, a snackbar is shown and the parent's SchemeUpdatedAsync
 * callback runs. If the GET is not successful, _model stays null and only Loading is ever
 * rendered.
 */
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.Edit.Model;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.ClientServices.Web.Client.Validation.Schemes;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Abstracts;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.Edit;

/// <summary>
/// Access needs the "IsEnabled" authorization policy, and the whole UI is emitted in code by
/// BuildRenderTree.
/// </summary>
[Authorize(Policy = "IsEnabled")]
public class EditSchemeDialog : ComponentBase
{
    /// <summary>
    /// Set only after a successful load, and later handlers dereference it with !, so they rely on
    /// that load having succeeded.
    /// </summary>
    private EditContext? _editContext;
    /// <summary>
    /// Created against _editContext on load, but RunValidationAndEditItemAsync later replaces it
    /// with the store returned from the server's validation errors.
    /// </summary>
    private ValidationMessageStore? _validationErrors;

    /// <summary>
    /// A single validator instance is shared by the whole-model and the per-field validation
    /// handlers.
    /// </summary>
    private readonly EditSchemeValidator _validator = new();
    /// <summary>
    /// Also acts as the loaded flag for BuildRenderTree; every input writes straight back into this
    /// instance.
    /// </summary>
    private EditScheme.Request? _model;

    [Inject]
    private ICurrentUserService? _currentUser { get; set; }

    /// <summary>
    /// Used for both the initial GET and the edit POST.
    /// </summary>
    [Inject]
    private AuthClient? _authClient { get; set; }

    [Inject]
    private ISnackbar? _snackbar { get; set; }

    /// <summary>
    /// Supplied by the enclosing dialog and used to close it after a successful edit.
    /// </summary>
    [CascadingParameter]
    private MudDialogInstance? _mudDialog { get; set; }

    /// <summary>
    /// Goes into the GET URL and is copied onto the model's Id before posting, so the posted id is
    /// always the one that was loaded.
    /// </summary>
    [Parameter] 
    public int SchemeId { get; set; }

    /// <summary>
    /// Invoked last, after the dialog has closed and the snackbar has been added.
    /// </summary>
    [Parameter]
    public EventCallback SchemeUpdatedAsync { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // For example, SchemeId 42 requests "api/Scheme/Edit/V1/42".
        var response = await _authClient!.GetAsync($"api/Scheme/Edit/V1/{SchemeId}");
        if (response.IsSuccessStatusCode)
        {
            _model = (await response.Content.ReadFromJsonAsync<EditScheme.Request>())!;

            _editContext = new(_model!);
            // EditContext.Validate raises OnValidationRequested, so SubmitAsync's Validate call
            // runs ValidateAllAsync, while input edits raise OnFieldChanged.
            _editContext.OnValidationRequested += ValidateAllAsync;
            _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;

            // Built after the context exists because a message store is bound to one EditContext.
            _validationErrors = new ValidationMessageStore(_editContext);
        }
    }

    /// <summary>
    /// Declared async void to match the event handler signature, so the event source cannot await
    /// it.
    /// </summary>
    private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run<EditScheme.Request>(_validationErrors!, _validator, _model!, _editContext!);
    }

    /// <summary>
    /// Passes only args.FieldIdentifier, so editing one input revalidates just that property
    /// instead of the whole model.
    /// </summary>
    private async void ValidateTheCurrentFieldAsync(object? sender, FieldChangedEventArgs args)
    {
        await FrontEndValidation
            .RunForProperty<EditScheme.Request>(_validationErrors!, _validator, _model!, _editContext!, args.FieldIdentifier);
    }

    /// <summary>
    /// Returns false only for a 400 response; every other status code, success or not, yields true.
    /// </summary>
    private async Task<bool> RunValidationAndEditItemAsync()
    {
        _model!.Id = SchemeId;

        // The posted copy carries every property, including VerificationNotes, DateLastVerified
        // and PrimaryMeansOfVerificationId, which have no input here and so go back exactly as
        // they were loaded.
        var regeneratedModel = _model!.Regenerate();

        // The id travels in the body rather than the path, which is why it was set on the model
        // first.
        var response = await _authClient!.PostAsJsonAsync($"api/Scheme/Edit/V1", regeneratedModel);

        if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
        {
            // Maps the server's validation errors onto the form's fields, and
            // NotifyValidationStateChanged makes the form redraw those messages.
            _validationErrors = await response.GetValidationErrorsAsync(_editContext!, _model!);
            _editContext!.NotifyValidationStateChanged();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Wired to both the EditForm's OnSubmit and the Update button's OnClick.
    /// </summary>
    private async Task SubmitAsync()
    {
        // Returns false when the client-side validation has left messages, in which case nothing
        // is posted.
        var isValid = _editContext!.Validate();

        if (isValid)
        {
            isValid = await RunValidationAndEditItemAsync();
        }

        // The value checked here now includes the server result, so a 400 keeps the dialog open
        // with messages shown.
        if (isValid)
        {
            _mudDialog!.Close();
            _snackbar!.Add("Scheme successfully edited!", Severity.Success);

            await SchemeUpdatedAsync.InvokeAsync();
        }
    }

    /// <summary>
    /// Each call site has a fixed sequence number so Blazor can diff renders; Loading uses 89,
    /// which no form frame uses.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_model is null)
        {
            builder.OpenComponent<Loading>(89);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "EditContext", _editContext);
        builder.AddComponentParameter(2, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
        // Each nested lambda reads _model while rendering, so every re-render shows its current
        // values.
        builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => form =>
        {
            form.OpenComponent<MudGrid>(4);
            form.AddAttribute(5, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(6);
                grid.AddComponentParameter(7, "xs", 12);
                grid.AddComponentParameter(8, "md", 6);
                grid.AddAttribute(9, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.OpenComponent<FATextField<string>>(10);
                    cell.AddComponentParameter(11, "StyleVariant", FAVariant.Primary);
                    cell.AddComponentParameter(12, "For", (Expression<Func<string>>)(() => _model!.Name!));
                    cell.AddComponentParameter(13, "Label", "Name");
                    cell.AddComponentParameter(14, "Value", _model!.Name);
                    // Together with Value, this callback makes a two-way binding: typed text is
                    // written into _model.Name.
                    cell.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model!.Name = value));
                    cell.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(17);
                grid.AddComponentParameter(18, "xs", 12);
                grid.AddComponentParameter(19, "md", 6);
                grid.AddAttribute(20, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.OpenComponent<FATextField<int>>(21);
                    cell.AddComponentParameter(22, "StyleVariant", FAVariant.Primary);
                    cell.AddComponentParameter(23, "For", (Expression<Func<int>>)(() => _model!.PSRNumber));
                    cell.AddComponentParameter(24, "Label", "PSR number (Optional)");
                    cell.AddComponentParameter(25, "Value", _model!.PSRNumber);
                    cell.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _model!.PSRNumber = value));
                    cell.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(28);
                grid.AddComponentParameter(29, "xs", 12);
                grid.AddComponentParameter(30, "md", 6);
                grid.AddAttribute(31, "ChildContent", (RenderFragment)(cell =>
                {
                    // Binds SchemeTypeId to a select whose option values are the scheme type ids.
                    cell.OpenComponent<FASelect<int>>(32);
                    cell.AddComponentParameter(33, "StyleVariant", FAVariant.Primary);
                    cell.AddComponentParameter(34, "For", (Expression<Func<int>>)(() => _model!.SchemeTypeId));
                    cell.AddComponentParameter(35, "Label", "Scheme type");
                    cell.AddComponentParameter(36, "Value", _model!.SchemeTypeId);
                    cell.AddComponentParameter(37, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _model!.SchemeTypeId = value));
                    cell.AddComponentParameter(38, "ChildContent", (RenderFragment)(options =>
                    {
                        options.OpenComponent<MudSelectItem<int>>(39);
                        // A disabled placeholder with value 0, so a model whose SchemeTypeId is 0
                        // shows "Please select" and the user cannot pick it again.
                        options.AddComponentParameter(40, "Value", 0);
                        options.AddComponentParameter(41, "Disabled", true);
                        options.AddComponentParameter(42, "ChildContent", (RenderFragment)(text => text.AddContent(43, "Please select")));
                        options.CloseComponent();

                        // Each SchemeType becomes one option with Value as its id and the type
                        // itself as its text; the loop reuses sequence numbers 44 to 47 on every
                        // pass.
                        foreach (var schemeType in Enumeration.GetAll<SchemeType>())
                        {
                            options.OpenComponent<MudSelectItem<int>>(44);
                            options.AddComponentParameter(45, "Value", schemeType.Value);
                            options.AddComponentParameter(46, "ChildContent", (RenderFragment)(text => text.AddContent(47, schemeType)));
                            options.CloseComponent();
                        }
                    }));
                    cell.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(49);
                grid.AddComponentParameter(50, "xs", 12);
                grid.AddComponentParameter(51, "md", 6);
                grid.AddAttribute(52, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.OpenComponent<FATextField<string>>(53);
                    cell.AddComponentParameter(54, "StyleVariant", FAVariant.Primary);
                    cell.AddComponentParameter(55, "For", (Expression<Func<string>>)(() => _model!.CompendiaCode!));
                    cell.AddComponentParameter(56, "Label", "Compendia code (Optional)");
                    // The whole comma-separated text is kept as a single string in CompendiaCode;
                    // nothing here splits it.
                    cell.AddComponentParameter(57, "HelperText", "To add multiple compendia codes use a comma separated list i.e 'ABC1,DEF2'. Leave blank for none.");
                    cell.AddComponentParameter(58, "Value", _model!.CompendiaCode);
                    cell.AddComponentParameter(59, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model!.CompendiaCode = value));
                    cell.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(61);
                grid.AddComponentParameter(62, "xs", 12);
                grid.AddComponentParameter(63, "md", 6);
                grid.AddAttribute(64, "ChildContent", (RenderFragment)(cell =>
                {
                    // A flat d-flex paper puts the "Contracted out?" label and the checkbox on one
                    // row.
                    cell.OpenComponent<MudPaper>(65);
                    cell.AddComponentParameter(66, "Class", "d-flex");
                    cell.AddComponentParameter(67, "Elevation", 0);
                    cell.AddAttribute(68, "ChildContent", (RenderFragment)(paper =>
                    {
                        paper.OpenComponent<MudText>(69);
                        paper.AddComponentParameter(70, "Class", "align-content-center");
                        paper.AddComponentParameter(71, "Typo", Typo.h6);
                        paper.AddAttribute(72, "ChildContent", (RenderFragment)(text => text.AddContent(73, "Contracted out?:")));
                        paper.CloseComponent();

                        paper.OpenComponent<FACheckBox<bool>>(75);
                        paper.AddComponentParameter(76, "For", (Expression<Func<bool>>)(() => _model!.ContractedOut));
                        paper.AddComponentParameter(77, "Checked", _model!.ContractedOut);
                        // Checked and CheckedChanged keep ContractedOut in step with the checkbox.
                        paper.AddComponentParameter(78, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _model!.ContractedOut = value));
                        paper.CloseComponent();
                    }));
                    cell.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(80);
                grid.AddComponentParameter(81, "xs", 12);
                grid.AddComponentParameter(82, "sm", 12);
                grid.AddAttribute(83, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.OpenComponent<FAButton>(84);
                    cell.AddComponentParameter(85, "Color", Color.Success);
                    // Clicking the button runs the same SubmitAsync path as a form submit.
                    cell.AddComponentParameter(86, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitAsync));
                    cell.AddAttribute(87, "ChildContent", (RenderFragment)(text => text.AddContent(88, "Update")));
                    cell.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            form.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
