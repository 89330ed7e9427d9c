/*
 * Shows a dialog form for creating a scheme and binds each input to a CreateScheme.Request held in
 * an EditContext. FrontEndValidation runs CreateSchemeValidator on every field change and whenever
 * the whole form is validated. SubmitAsync validates the form first, then posts a copy of the
 * model to the create endpoint. A 400 response becomes field messages, and any other response body
 * is parsed as the new scheme id. On success the dialog closes, the parent table reloads and the
 * browser goes to the new scheme's page.
 */
using PELDERIX.ClientServices.Web.Client.Components.Schemes.Create.Model;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Abstracts;
using PELDERIX.Library.Validation;
using PELDERIX.Library.Extensions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.Linq.Expressions;
using System.Net;
using PELDERIX.ClientServices.Web.Client.Enums;

namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.Create;

[Authorize(Policy = "IsEnabled")]
public class CreateSchemeDialog : ComponentBase
{
    [Inject]
    private AuthClient _authClient { get; set; }
    [Inject]
    private ISnackbar _snackbar { get; set; }
    [Inject]
    private NavigationManager _navigationManager { get; set; }

    /// <summary>
    /// Created once in OnInitializedAsync; the validation handlers and the message store are
    /// attached to this instance, so replacing it would detach them.
    /// </summary>
    private EditContext _editContext;
    private readonly CreateSchemeValidator _validator = new();
    [Parameter]
    public EventCallback ReloadTable { get; set; }
    /// <summary>
    /// Holds the form's messages for _editContext. FrontEndValidation writes to it, and after a 400
    /// response it is replaced by the store that GetValidationErrorsAsync returns.
    /// </summary>
    private ValidationMessageStore _validationErrors;
    /// <summary>
    /// Stays null until OnInitializedAsync runs; BuildRenderTree checks it to choose between the
    /// form and the loading view.
    /// </summary>
    private CreateScheme.Request _model;
    [CascadingParameter]
    private MudDialogInstance _mudDialog { get; set; }
    /// <summary>
    /// Set from the response body when a create succeeds and used to build the navigation URL; it
    /// stays 0 until then.
    /// </summary>
    private int _schemeId;

    protected override Task OnInitializedAsync()
    {
        // SchemeTypeId starts at 1 instead of 0, the value of the disabled "Please select" option,
        // which the validator's NotEmpty rule rejects.
        _model = new()
        {
            SchemeTypeId = 1
        };
        _editContext = new EditContext(_model);
        // The event delegates return void, so these handlers are async void and the code that
        // raises the events does not await them.
        _editContext.OnValidationRequested += ValidateAllAsync;
        _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;
        _validationErrors = new ValidationMessageStore(_editContext);

        return Task.CompletedTask;
    }
    /// <summary>
    /// Validates the whole model into _validationErrors. EditContext.Validate in SubmitAsync raises
    /// this event.
    /// </summary>
    private async void ValidateAllAsync(object sender, ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);
    }
    /// <summary>
    /// Revalidates only the field named in args.FieldIdentifier, which is raised when a bound input
    /// reports a change.
    /// </summary>
    private async void ValidateTheCurrentFieldAsync(object sender, FieldChangedEventArgs args)
    {
        await FrontEndValidation.RunForProperty(_validationErrors, _validator, _model, _editContext, args.FieldIdentifier);
    }

    /// <summary>
    /// Returns false when the response is null or is a 400 whose messages are shown on the form.
    /// Any other response is read as the new id and returns true.
    /// </summary>
    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        // Posts a fresh Request with the same values instead of the instance the form is bound to.
        var model = _model.Regenerate();
        var response = await _authClient.PostAsJsonAsync("api/Scheme/Create/V1", model);
        if (response != null)
        {
            if (response is { StatusCode: HttpStatusCode.BadRequest })
            {
                // The returned store replaces the current one, and NotifyValidationStateChanged
                // makes the form redraw with the server's messages.
                _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
                _editContext.NotifyValidationStateChanged();
                return false;
            }

            // The body must be a plain integer or int.Parse throws. For example, a body of "42"
            // sets _schemeId to 42 and leads to /Schemes/42.
            _schemeId = int.Parse(await response.Content.ReadAsStringAsync());
            return true;
        }

        return false;
    }
    /// <summary>
    /// Both the EditForm's OnSubmit and the Create button call this. The server is only called when
    /// client-side validation passes.
    /// </summary>
    private async Task SubmitAsync()
    {
        var isFormValid = _editContext.Validate();
        if (isFormValid)
        {
            isFormValid = await RunValidationAndCreateItemAsync();
        }

        if (isFormValid)
        {
            // Order: close the dialog, await the parent's reload, navigate to the new scheme, then
            // show the success message.
            _mudDialog.Close();
            await ReloadTable.InvokeAsync();
            _navigationManager.NavigateTo($"/Schemes/{_schemeId}");
            _snackbar.Add("Scheme successfully created!", Severity.Success);
        }
    }

    /// <summary>
    /// Sequence numbers are fixed per call site so Blazor's diff can match frames between renders.
    /// Inside the foreach, the numbers 44 to 47 repeat for every option.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_model != null)
        {
            // The form gets the EditContext, not a Model, so the handlers and message store set up
            // in OnInitializedAsync are the ones it uses.
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, "EditContext", _editContext);
            builder.AddComponentParameter(2, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<MudGrid>(4);
                formBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    gridBuilder.OpenComponent<MudItem>(6);
                    // Each field item spans all 12 columns at xs and half the row from md up.
                    gridBuilder.AddComponentParameter(7, "xs", 12);
                    gridBuilder.AddComponentParameter(8, "md", 6);
                    gridBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenComponent<FATextField<string>>(10);
                        itemBuilder.AddComponentParameter(11, "StyleVariant", FAVariant.Primary);
                        itemBuilder.AddComponentParameter(12, "For", (Expression<Func<string>>)(() => _model.Name));
                        itemBuilder.AddComponentParameter(13, "Label", "Name");
                        itemBuilder.AddComponentParameter(14, "Value", _model.Name);
                        // Value and ValueChanged form a two-way binding: the callback writes the
                        // input into _model, and the next render passes the new value back in.
                        itemBuilder.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model.Name = value));
                        itemBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();

                    gridBuilder.OpenComponent<MudItem>(17);
                    gridBuilder.AddComponentParameter(18, "xs", 12);
                    gridBuilder.AddComponentParameter(19, "md", 6);
                    gridBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenComponent<FATextField<int>>(21);
                        itemBuilder.AddComponentParameter(22, "StyleVariant", FAVariant.Primary);
                        // PSRNumber is an int, so a field left empty holds 0, which the validator
                        // treats as "no PSR number" and skips.
                        itemBuilder.AddComponentParameter(23, "For", (Expression<Func<int>>)(() => _model.PSRNumber));
                        itemBuilder.AddComponentParameter(24, "Label", "PSR number (Optional)");
                        itemBuilder.AddComponentParameter(25, "Value", _model.PSRNumber);
                        itemBuilder.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _model.PSRNumber = value));
                        itemBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();

                    gridBuilder.OpenComponent<MudItem>(28);
                    gridBuilder.AddComponentParameter(29, "xs", 12);
                    gridBuilder.AddComponentParameter(30, "md", 6);
                    gridBuilder.AddAttribute(31, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenComponent<FASelect<int>>(32);
                        itemBuilder.AddComponentParameter(33, "StyleVariant", FAVariant.Primary);
                        itemBuilder.AddComponentParameter(34, "For", (Expression<Func<int>>)(() => _model.SchemeTypeId));
                        itemBuilder.AddComponentParameter(35, "Label", "Scheme type");
                        itemBuilder.AddComponentParameter(36, "Value", _model.SchemeTypeId);
                        itemBuilder.AddComponentParameter(37, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _model.SchemeTypeId = value));
                        itemBuilder.AddAttribute(38, "ChildContent", (RenderFragment)(selectBuilder =>
                        {
                            // A disabled placeholder with value 0, so it can be shown but not
                            // picked.
                            selectBuilder.OpenComponent<MudSelectItem<int>>(39);
                            selectBuilder.AddComponentParameter(40, "Value", 0);
                            selectBuilder.AddComponentParameter(41, "Disabled", true);
                            selectBuilder.AddAttribute(42, "ChildContent", (RenderFragment)(optionBuilder =>
                            {
                                optionBuilder.AddContent(43, "Please select");
                            }));
                            selectBuilder.CloseComponent();

                            // One option per SchemeType: item.Value is the id stored in
                            // SchemeTypeId, and the item itself is rendered as the option text.
                            foreach (var item in Enumeration.GetAll<SchemeType>())
                            {
                                selectBuilder.OpenComponent<MudSelectItem<int>>(44);
                                selectBuilder.AddComponentParameter(45, "Value", item.Value);
                                selectBuilder.AddAttribute(46, "ChildContent", (RenderFragment)(optionBuilder =>
                                {
                                    optionBuilder.AddContent(47, item);
                                }));
                                selectBuilder.CloseComponent();
                            }
                        }));
                        itemBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();

                    gridBuilder.OpenComponent<MudItem>(49);
                    gridBuilder.AddComponentParameter(50, "xs", 12);
                    gridBuilder.AddComponentParameter(51, "md", 6);
                    gridBuilder.AddAttribute(52, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenComponent<FATextField<string>>(53);
                        itemBuilder.AddComponentParameter(54, "StyleVariant", FAVariant.Primary);
                        itemBuilder.AddComponentParameter(55, "For", (Expression<Func<string>>)(() => _model.CompendiaCode));
                        itemBuilder.AddComponentParameter(56, "Label", "Compendia code (Optional)");
                        // All codes are kept as one string in CompendiaCode; nothing here splits
                        // the comma-separated list.
                        itemBuilder.AddComponentParameter(57, "HelperText", "To add multiple compendia codes use a comma separated list i.e 'ABC1,DEF2'. Leave blank for none.");
                        itemBuilder.AddComponentParameter(58, "Value", _model.CompendiaCode);
                        itemBuilder.AddComponentParameter(59, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model.CompendiaCode = value));
                        itemBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();

                    gridBuilder.OpenComponent<MudItem>(61);
                    gridBuilder.AddComponentParameter(62, "xs", 12);
                    gridBuilder.AddComponentParameter(63, "md", 6);
                    gridBuilder.AddAttribute(64, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        // The "d-flex" class places the label and the checkbox on one row.
                        itemBuilder.OpenComponent<MudPaper>(65);
                        itemBuilder.AddComponentParameter(66, "Class", "d-flex");
                        itemBuilder.AddComponentParameter(67, "Elevation", 0);
                        itemBuilder.AddAttribute(68, "ChildContent", (RenderFragment)(paperBuilder =>
                        {
                            paperBuilder.OpenComponent<MudText>(69);
                            paperBuilder.AddComponentParameter(70, "Class", "align-content-center");
                            paperBuilder.AddComponentParameter(71, "Typo", Typo.h6);
                            paperBuilder.AddAttribute(72, "ChildContent", (RenderFragment)(textBuilder =>
                            {
                                textBuilder.AddContent(73, "Contracted out?:");
                            }));
                            paperBuilder.CloseComponent();

                            paperBuilder.OpenComponent<FACheckBox<bool>>(75);
                            paperBuilder.AddComponentParameter(76, "For", (Expression<Func<bool>>)(() => _model.ContractedOut));
                            paperBuilder.AddComponentParameter(77, "Value", _model.ContractedOut);
                            paperBuilder.AddComponentParameter(78, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.ContractedOut = value));
                            paperBuilder.CloseComponent();
                        }));
                        itemBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();

                    gridBuilder.OpenComponent<MudItem>(80);
                    gridBuilder.AddComponentParameter(81, "xs", 12);
                    gridBuilder.AddComponentParameter(82, "sm", 12);
                    gridBuilder.AddAttribute(83, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenComponent<FAButton>(84);
                        itemBuilder.AddComponentParameter(85, "Color", Color.Success);
                        // The button calls SubmitAsync directly, so the result is the same as
                        // submitting the form.
                        itemBuilder.AddComponentParameter(86, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitAsync));
                        itemBuilder.AddAttribute(87, "ChildContent", (RenderFragment)(buttonBuilder =>
                        {
                            buttonBuilder.AddContent(88, "Create");
                        }));
                        itemBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            // The early return keeps the loading component from being rendered below the form.
            return;
        }

        // Rendered while _model is still null, that is, before OnInitializedAsync has built the
        // model.
        builder.OpenComponent<Generic.Loading>(89);
        builder.CloseComponent();
    }
}
