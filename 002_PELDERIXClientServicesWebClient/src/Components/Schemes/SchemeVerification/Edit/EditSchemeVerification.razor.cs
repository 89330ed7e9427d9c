/*
 * Loads one scheme's edit request from the API, lets a user who may verify change its verification
 * date, primary means of verification and notes, and posts the whole request back.
 * OnInitializedAsync fetches the model and, only when the request succeeds, builds the
 * EditContext, attaches the whole-form and per-field validation handlers and creates the message
 * store, so until then _model is null and the render shows a loading indicator. SubmitAsync runs
 * client validation first, then RunValidationAndEditItemAsync posts the request and turns a 400
 * response into validation messages on the same EditContext. On success a snackbar is shown and
 * SchemeVerificationUpdated is raised, and users without verify rights see a not-authorised
 * message instead of the form.
 */
using System.Net.Http.Json;
using System.Threading.Tasks;
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.Edit.Model;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.ClientServices.Web.Client.Validation.Schemes;
using PELDERIX.Components;
using PELDERIX.Library.Abstracts;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.SchemeVerification.Edit;

/// <summary>
/// Access to the component is gated by the "IsEnabled" policy; the separate right to verify is
/// checked in code through _canVerify.
/// </summary>
[Authorize(Policy = "IsEnabled")]
public class EditSchemeVerification : ComponentBase
{
    [Inject]
    private AuthClient _authClient { get; set; }

    [Inject]
    private ISnackbar _snackbar { get; set; }
       
    [Inject]
    private ICurrentUserService _currentUser { get; set; }

    [Parameter]
    public int SchemeId { get; set; }

    /// <summary>
    /// Raised only after a submit that passes both client validation and the server call.
    /// </summary>
    [Parameter]
    public EventCallback SchemeVerificationUpdated { get; set; }

    /// <summary>
    /// One validator instance serves both whole-form and single-field validation.
    /// </summary>
    private readonly EditSchemeValidator _validator = new();

    /// <summary>
    /// Stays null unless the initial GET succeeds; it is set together with _model, and the form
    /// that uses it renders only when _model is non-null.
    /// </summary>
    private EditContext _editContext;

    /// <summary>
    /// Bound to _editContext so its messages show in the form's ValidationMessage components;
    /// replaced by the store returned from GetValidationErrorsAsync after a 400.
    /// </summary>
    private ValidationMessageStore _validationErrors;

    private EditScheme.Request _model;
    /// <summary>
    /// Read once during initialization and not checked again for the component's lifetime.
    /// </summary>
    private bool _canVerify;
    
    protected override async Task OnInitializedAsync()
    {
        // Set before the request is awaited so it is already known when the first render happens.
        _canVerify = _currentUser.CanVerify();
        var response = await _authClient.GetAsync($"api/Scheme/Edit/V1/{SchemeId}");

        // On any non-success status nothing is assigned, _model stays null and the render keeps
        // showing Loading.
        if (response.IsSuccessStatusCode)
        {
            _model = await response.Content.ReadFromJsonAsync<EditScheme.Request>();
            _editContext = new EditContext(_model);
            // Fires when SubmitAsync calls _editContext.Validate(), running the validator over the
            // whole model.
            _editContext.OnValidationRequested += ValidateAllAsync;
            // Fires when a bound input reports a change, so only that field is validated while the
            // user types.
            _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;
            // Created against the same EditContext the handlers use, since messages only reach the
            // form through a store tied to it.
            _validationErrors = new ValidationMessageStore(_editContext);
        }
    }

    /// <summary>
    /// Declared async void because the EditContext events take void-returning delegates.
    /// </summary>
    private async void ValidateAllAsync(object sender, ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);
    }

    private async void ValidateTheCurrentFieldAsync(object sender, FieldChangedEventArgs args)
    {
        // Hands FrontEndValidation the identifier of the field that changed instead of validating
        // the whole model.
        await FrontEndValidation.RunForProperty(_validationErrors, _validator, _model, _editContext, args.FieldIdentifier);
    }

    private async Task<bool> RunValidationAndEditItemAsync()
    {
        // The id comes from the parameter, not from the loaded data, so the post targets the
        // scheme this component was opened for.
        _model.Id = SchemeId;
        // The object returned by Regenerate is what gets posted, not _model itself.
        var regeneratedRequestObject = _model.Regenerate();
        var response = await _authClient.PostAsJsonAsync("api/Scheme/Edit/V1", regeneratedRequestObject);

        // Only a 400 counts as failure here; every other status code returns true and leads to the
        // success message.
        if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
        {
            _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
            // Tells the form the messages changed so ValidationMessage components re-read the
            // store and show the server's errors.
            _editContext.NotifyValidationStateChanged();
            return false;
        }

        return true;
    }

    private async Task SubmitAsync()
    {
        // Validate raises OnValidationRequested and then reports whether the context holds any
        // validation messages.
        var validationSucceeded = _editContext.Validate();

        if (validationSucceeded)
        {
            // The server is called only when client validation passed, and its result overwrites
            // the same flag so one check gates the success path.
            validationSucceeded = await RunValidationAndEditItemAsync();
        }

        if (validationSucceeded)
        {
            _snackbar.Add("Scheme successfully edited!", Severity.Success);
            // The parent is notified after the snackbar, once the edit has been accepted.
            await SchemeVerificationUpdated.InvokeAsync();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Three outcomes: a null model shows Loading, a loaded model with verify rights shows the
        // form, and a loaded model without them shows the not-authorised text.
        if (_model != null){if (_canVerify == true)
        {
            __builder.OpenComponent<EditForm>(0);
            __builder.AddComponentParameter(1, "EditContext", _editContext);
            // OnSubmit is used rather than OnValidSubmit, so SubmitAsync always runs and performs
            // validation itself; the Update button's click leads to the same method.
            __builder.AddComponentParameter(2, "OnSubmit", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
            __builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)((context) => (__builder2) =>
            {
                __builder2.OpenComponent<MudGrid>(4);
                __builder2.AddAttribute(5, "ChildContent", (RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MudItem>(6);
                    __builder3.AddComponentParameter(7, "xs", 12);
                    __builder3.AddComponentParameter(8, "sm", 6);
                    __builder3.AddAttribute(9, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<FADatePicker>(10);
                        __builder4.AddComponentParameter(11, "PickerVariant", PickerVariant.Dialog);
                        __builder4.AddComponentParameter(12, "StyleVariant", PELDERIX.Components.Utilities.FAVariant.Primary);
                        // The For expression gives the picker the field identifier that validation
                        // messages and OnFieldChanged are keyed on.
                        __builder4.AddComponentParameter(13, "For", (System.Linq.Expressions.Expression<System.Func<System.Nullable<System.DateTime>>>)(() => _model.DateLastVerified));
                        __builder4.AddComponentParameter(14, "Label", "Date last verified");
                        __builder4.AddComponentParameter(15, "Date", _model.DateLastVerified);
                        // Two-way binding: the picker shows _model.DateLastVerified and writes
                        // each picked value back to it.
                        __builder4.AddComponentParameter(16, "DateChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<System.DateTime>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _model.DateLastVerified = __value, _model.DateLastVerified)));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(17, "\r\n                ");
                    __builder3.OpenComponent<MudItem>(18);
                    __builder3.AddComponentParameter(19, "xs", 12);
                    __builder3.AddComponentParameter(20, "sm", 6);
                    __builder3.AddAttribute(21, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<FASelect<int>>(22);
                        __builder4.AddComponentParameter(23, "StyleVariant", PELDERIX.Components.Utilities.FAVariant.Primary);
                        __builder4.AddComponentParameter(24, "For", (System.Linq.Expressions.Expression<System.Func<int>>)(() => _model.PrimaryMeansOfVerificationId));
                        __builder4.AddComponentParameter(25, "Label", "Primary means of verification");
                        __builder4.AddComponentParameter(26, "Value", _model.PrimaryMeansOfVerificationId);
                        __builder4.AddComponentParameter(27, "ValueChanged", EventCallback.Factory.Create<int>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _model.PrimaryMeansOfVerificationId = __value, _model.PrimaryMeansOfVerificationId)));
                        __builder4.AddAttribute(28, "ChildContent", (RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<MudSelectItem<int>>(29);
                            // A disabled placeholder with value 0, so a model whose id is 0 shows
                            // "Please select" and 0 cannot be picked again.
                            __builder5.AddComponentParameter(30, "Value", 0);
                            __builder5.AddComponentParameter(31, "Disabled", true);
                            __builder5.AddAttribute(32, "ChildContent", (RenderFragment)((__builder6) =>
                            {
                                __builder6.AddContent(33, "Please select");
                            }
                            ));
                            __builder5.CloseComponent();
                            // One option per PrimaryMeansOfVerification from Enumeration.GetAll,
                            // using item.Value as the option value and rendering the item itself
                            // as its text.
                            foreach (var item in Enumeration.GetAll<PrimaryMeansOfVerification>())
                            {
                                __builder5.OpenComponent<MudSelectItem<int>>(34);
                                __builder5.AddComponentParameter(35, "Value", item.Value);
                                __builder5.AddAttribute(36, "ChildContent", (RenderFragment)((__builder6) =>
                                {
                                    __builder6.AddContent(37, item);
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(38, "\r\n                ");
                    __builder3.OpenComponent<MudItem>(39);
                    __builder3.AddComponentParameter(40, "xs", 12);
                    __builder3.AddComponentParameter(41, "sm", 6);
                    __builder3.AddAttribute(42, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<FATextField<string>>(43);
                        __builder4.AddComponentParameter(44, "StyleVariant", PELDERIX.Components.Utilities.FAVariant.Primary);
                        __builder4.AddComponentParameter(45, "For", (System.Linq.Expressions.Expression<System.Func<string>>)(() => _model.VerificationNotes));
                        __builder4.AddComponentParameter(46, "Label", "Verification notes (Optional)");
                        __builder4.AddComponentParameter(47, "Value", _model.VerificationNotes);
                        __builder4.AddComponentParameter(48, "ValueChanged", EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _model.VerificationNotes = __value, _model.VerificationNotes)));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(49, "\r\n                ");
                    __builder3.OpenComponent<MudItem>(50);
                    __builder3.AddComponentParameter(51, "xs", 12);
                    __builder3.AddComponentParameter(52, "sm", 6);
                    __builder3.AddAttribute(53, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        // Name, SchemeTypeId and PSRNumber are not editable here, but the whole
                        // model is posted, so these give server errors on those fields a place to
                        // appear.
                        __builder4.OpenComponent<ValidationMessage<string>>(54);
                        __builder4.AddComponentParameter(55, "For", (System.Linq.Expressions.Expression<System.Func<string>>)(() => _model.Name));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(56, "\r\n                    ");
                        __builder4.OpenComponent<ValidationMessage<int>>(57);
                        __builder4.AddComponentParameter(58, "For", (System.Linq.Expressions.Expression<System.Func<int>>)(() => _model.SchemeTypeId));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(59, "\r\n                    ");
                        __builder4.OpenComponent<ValidationMessage<int>>(60);
                        __builder4.AddComponentParameter(61, "For", (System.Linq.Expressions.Expression<System.Func<int>>)(() => _model.PSRNumber));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(62, "\r\n                ");
                    __builder3.OpenComponent<MudItem>(63);
                    __builder3.AddComponentParameter(64, "xs", 12);
                    __builder3.AddAttribute(65, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MudPaper>(66);
                        __builder4.AddComponentParameter(67, "Class", "d-flex justify-end flex-grow-1 gap-4");
                        __builder4.AddComponentParameter(68, "Elevation", 0);
                        __builder4.AddAttribute(69, "ChildContent", (RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<MudItem>(70);
                            __builder5.AddComponentParameter(71, "xs", 12);
                            __builder5.AddComponentParameter(72, "md", 3);
                            __builder5.AddAttribute(73, "ChildContent", (RenderFragment)((__builder6) =>
                            {
                                __builder6.OpenComponent<FAButton>(74);
                                __builder6.AddComponentParameter(75, "Color", Color.Success);
                                __builder6.AddComponentParameter(76, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>");
                                // Clicking Update calls SubmitAsync directly, the same path as
                                // submitting the form.
                                __builder6.AddComponentParameter(77, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, SubmitAsync));
                                __builder6.AddAttribute(78, "ChildContent", (RenderFragment)((__builder7) =>
                                {
                                    __builder7.AddContent(79, "Update");
                                }
                                ));
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
        else
        {
            // Shown when the model loaded but the current user cannot verify.
            __builder.OpenComponent<MudGrid>(80);
            __builder.AddAttribute(81, "ChildContent", (RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<MudItem>(82);
                __builder2.AddComponentParameter(83, "xs", 12);
                __builder2.AddComponentParameter(84, "md", 6);
                __builder2.AddAttribute(85, "ChildContent", (RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MudText>(86);
                    __builder3.AddComponentParameter(87, "Typo", Typo.body1);
                    __builder3.AddAttribute(88, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        __builder4.AddContent(89, "You are not authorised to access this resource.");
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
    }
    else
    {
        // Shown until the initial GET succeeds, and for good if it fails.
        __builder.OpenComponent<Loading>(90);
        __builder.CloseComponent();
    } }
}
