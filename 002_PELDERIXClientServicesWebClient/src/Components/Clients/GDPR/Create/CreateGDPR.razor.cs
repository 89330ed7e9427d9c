/*
 * Shows a form for creating a GDPR record for one client and posts it to the server. On
 * initialization it builds an edit context with validation handlers, then loads a Request from the
 * API that carries the contact lists to choose from. Until those lists arrive, the render tree
 * shows only a loading indicator. Submit runs client-side validation through the edit context
 * first. Only if that passes does it post the data, and it maps a BadRequest response back onto
 * the form as field errors. After a successful save it raises a success snackbar and invokes
 * GDPRAdded so the parent can react.
 */
using System.Linq.Expressions;
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.ClientServices.Web.Client.Validation.Clients.GDPR;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using static PELDERIX.ClientServices.Web.Client.Components.Clients.GDPR.Create.Model.CreateGDPR;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.GDPR.Create;

[Authorize(Policy = "IsEnabled")]
public class CreateGDPR : ComponentBase
{
    /// <summary>
    /// SVG markup handed to the save button as its StartIcon.
    /// </summary>
    private const string SaveIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M21,12.4V7l-4-4H5C3.89,3,3,3.9,3,5v14c0,1.1,0.89,2,2,2h7.4L21,12.4z M15,15c0,1.66-1.34,3-3,3s-3-1.34-3-3s1.34-3,3-3 S15,13.34,15,15z M6,6h9v4H6V6z M19.99,16.25l1.77,1.77L16.77,23H15v-1.77L19.99,16.25z M23.25,16.51l-0.85,0.85l-1.77-1.77 l0.85-0.85c0.2-0.2,0.51-0.2,0.71,0l1.06,1.06C23.45,16,23.45,16.32,23.25,16.51z\"/></g>";

    /// <summary>
    /// One validator instance is shared by the whole-form and single-field validation handlers.
    /// </summary>
    private readonly CreateGDPRValidator _validator = new();

    /// <summary>
    /// Replaced after a BadRequest response by the store built from the server's validation errors.
    /// </summary>
    private ValidationMessageStore? _validationErrors;
    private EditContext? _editContext;
    private Request? _model;

    [Inject]
    private AuthClient authClient { get; set; } = null!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;

    [Parameter]
    public EventCallback GDPRAdded { get; set; }

    /// <summary>
    /// Used both in the GET route that loads the form data and as the ClientId on the posted
    /// request.
    /// </summary>
    [Parameter]
    public int ClientId { get; set; }

    /// <summary>
    /// The edit context is bound to the empty Request created here, and _model is then reassigned
    /// to the fetched object. Validation calls therefore receive _model and _editContext as
    /// separate arguments. Rendering can happen while the GET is awaited, and the empty Request has
    /// null ContactLists, so the Loading branch shows until the fetch completes.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _model = new Request();
        _editContext = new EditContext(_model);
        _editContext.OnValidationRequested += ValidateAll;
        _editContext.OnFieldChanged += ValidateTheCurrentField;
        _validationErrors = new ValidationMessageStore(_editContext);

        _model = await authClient.GetFromJsonAsync<Request>($"api/GDPR/Create/V1/{ClientId}");
        _model.ClientId = ClientId;
        // Both ids are set to 0 so each select starts on the disabled "Please select" option,
        // whose value is 0.
        _model.BreachNotificationContactListId = 0;
        _model.SubProcessorContactListId = 0;
    }

    /// <summary>
    /// Raised by _editContext.Validate() in Submit. The handler is async void because the event
    /// delegate returns void.
    /// </summary>
    private async void ValidateAll(object? sender, ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run(
            _validationErrors!,
            _validator,
            _model!,
            _editContext!);
    }

    /// <summary>
    /// Raised by the edit context whenever a bound input changes, so only that field's messages are
    /// re-evaluated.
    /// </summary>
    private async void ValidateTheCurrentField(object? sender, FieldChangedEventArgs args)
    {
        await FrontEndValidation.RunForProperty(
            _validationErrors!,
            _validator,
            _model!,
            _editContext!,
            args.FieldIdentifier);
    }

    /// <summary>
    /// Posts a copy from Regenerate, which leaves out ContactLists. Only a BadRequest status
    /// returns false; any other status code returns true.
    /// </summary>
    private async Task<bool> RunValidationAndCreateItem()
    {
        var request = _model!.Regenerate();

        var message = await authClient.PostAsJsonAsync("api/GDPR/Create/V1", request);

        if (message.StatusCode == System.Net.HttpStatusCode.BadRequest)
        {

            // Turns the error body into messages against _model's fields.
            // NotifyValidationStateChanged below makes the inputs redraw with them.
            _validationErrors = await message.GetValidationErrorsAsync(_editContext!, _model!);

            _editContext!.NotifyValidationStateChanged();

            return false;
        }

        return true;                
    }

    /// <summary>
    /// Wired to both the EditForm's OnSubmit and the Save button's OnClick. The server is called
    /// only when client validation passes, and the snackbar and GDPRAdded run only when both steps
    /// succeed.
    /// </summary>
    private async Task Submit()
    {
        var validated = _editContext!.Validate();

        if (validated)
        {
            validated = await RunValidationAndCreateItem();
        }

        if (validated)
        {
            Snackbar.Add("GDPR successfully added.", Severity.Success);
            await GDPRAdded.InvokeAsync();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // ContactLists is null until the GET in OnInitializedAsync returns, and the form needs it
        // to fill both selects.
        if (_model!.ContactLists != null)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.body2);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(4, "No GDPR has been setup, add one below.")));
            builder.CloseComponent();

            builder.OpenComponent<EditForm>(5);
            builder.AddComponentParameter(6, "EditContext", _editContext);
            builder.AddComponentParameter(7, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
            builder.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<MudGrid>(9);
                form.AddAttribute(10, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(11);
                    grid.AddComponentParameter(12, "xs", 12);
                    grid.AddComponentParameter(13, "md", 6);
                    // The helper wraps its output in a region opened at sequence 15. The helper's
                    // own sequence numbers start again at 0 inside that region, so both selects
                    // can use the same helper.
                    grid.AddAttribute(14, "ChildContent", (RenderFragment)(item => BuildContactListSelect(
                        item,
                        15,
                        () => _model!.SubProcessorContactListId,
                        "Subprocessor contact list:",
                        _model!.SubProcessorContactListId,
                        value => _model!.SubProcessorContactListId = value)));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(32);
                    grid.AddComponentParameter(33, "xs", 12);
                    grid.AddComponentParameter(34, "md", 6);
                    // Same helper as the subprocessor select, under region sequence 36, bound to
                    // the breach notification id.
                    grid.AddAttribute(35, "ChildContent", (RenderFragment)(item => BuildContactListSelect(
                        item,
                        36,
                        () => _model!.BreachNotificationContactListId,
                        "Breach contact list:",
                        _model!.BreachNotificationContactListId,
                        value => _model!.BreachNotificationContactListId = value)));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(53);
                    grid.AddComponentParameter(54, "xs", 12);
                    grid.AddAttribute(55, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudPaper>(56);
                        item.AddComponentParameter(57, "Class", "d-flex");
                        item.AddComponentParameter(58, "Elevation", 0);
                        item.AddAttribute(59, "ChildContent", (RenderFragment)(paper =>
                        {
                            paper.OpenComponent<MudText>(60);
                            paper.AddComponentParameter(61, "Typo", Typo.subtitle1);
                            paper.AddComponentParameter(62, "Class", "align-content-center");
                            paper.AddAttribute(63, "ChildContent", (RenderFragment)(text => text.AddContent(64, "Non-standard GDPR contract clause:")));
                            paper.CloseComponent();

                            paper.OpenComponent<FACheckBox<bool>>(66);
                            // The expression ties the checkbox to the model property so validation
                            // messages for that field attach here.
                            paper.AddComponentParameter(67, "For", (Expression<Func<bool>>)(() => _model!.NonStandardSubProcessorNotification));
                            paper.AddComponentParameter(68, "Value", _model!.NonStandardSubProcessorNotification);
                            paper.AddComponentParameter(69, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model!.NonStandardSubProcessorNotification = value));
                            paper.CloseComponent();
                        }));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    // The details field is emitted only while the checkbox is ticked. Its fixed
                    // sequence numbers 70 to 79 let the diff add or remove just this block when
                    // the flag toggles, and the next item keeps its numbers.
                    if (_model!.NonStandardSubProcessorNotification)
                    {
                        grid.OpenComponent<MudItem>(70);
                        grid.AddComponentParameter(71, "xs", 12);
                        grid.AddAttribute(72, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<FATextField<string>>(73);
                            item.AddComponentParameter(74, "StyleVariant", FAVariant.Tertiary);
                            item.AddComponentParameter(75, "For", (Expression<Func<string?>>)(() => _model!.NonStandardDetails));
                            item.AddComponentParameter(76, "Label", "Details of the clause:");
                            item.AddComponentParameter(77, "Placeholder", "Details");
                            item.AddComponentParameter(78, "Value", _model!.NonStandardDetails);
                            // Each keystroke-bound change updates the model, and OnFieldChanged
                            // then validates this field alone.
                            item.AddComponentParameter(79, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model!.NonStandardDetails = value));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }

                    grid.OpenComponent<MudItem>(80);
                    grid.AddComponentParameter(81, "xs", 12);
                    grid.AddAttribute(82, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudPaper>(83);
                        item.AddComponentParameter(84, "Class", "d-flex justify-end flex-grow-1 gap-4");
                        item.AddComponentParameter(85, "Elevation", 0);
                        item.AddAttribute(86, "ChildContent", (RenderFragment)(paper =>
                        {
                            paper.OpenComponent<MudItem>(87);
                            paper.AddComponentParameter(88, "xs", 12);
                            paper.AddComponentParameter(89, "md", 3);
                            paper.AddAttribute(90, "ChildContent", (RenderFragment)(buttonItem =>
                            {
                                buttonItem.OpenComponent<FAButton>(91);
                                buttonItem.AddComponentParameter(92, "Color", Color.Success);
                                buttonItem.AddComponentParameter(93, "StartIcon", SaveIcon);
                                // Clicking Save calls the same Submit path as the form's submit
                                // event.
                                buttonItem.AddComponentParameter(94, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
                                buttonItem.AddAttribute(95, "ChildContent", (RenderFragment)(text => text.AddContent(96, "Save")));
                                buttonItem.CloseComponent();
                            }));
                            paper.CloseComponent();
                        }));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                form.CloseComponent();
            }));
            builder.CloseComponent();
            return;
        }

        // Uses sequence 97, outside the numbers used by the form branch, so the two branches never
        // share a sequence number.
        builder.OpenComponent<Loading>(97);
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders a nullable-int select inside its own region, so the sequence numbers below are local
    /// to it. The field expression drives validation messages, value sets the current selection,
    /// and setValue writes the choice back. For example, with contact lists whose Ids are 3 and 7,
    /// the options are 0 ("Please select", disabled), 3 and 7. A model value of 0 shows the
    /// placeholder.
    /// </summary>
    private void BuildContactListSelect(
        RenderTreeBuilder builder,
        int sequence,
        Expression<Func<int?>> field,
        string label,
        int? value,
        Action<int?> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<FASelect<int?>>(0);
        builder.AddComponentParameter(1, "StyleVariant", FAVariant.Tertiary);
        builder.AddComponentParameter(2, "For", field);
        builder.AddComponentParameter(3, "Label", label);
        builder.AddComponentParameter(4, "Value", value);
        builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<int?>(this, setValue));
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(options =>
        {
            options.OpenComponent<MudSelectItem<int?>>(7);
            // Value 0 matches the default set after loading. Because the option is disabled, it
            // can be shown as selected but not chosen again.
            options.AddComponentParameter(8, "Value", (int?)0);
            options.AddComponentParameter(9, "Disabled", true);
            options.AddAttribute(10, "ChildContent", (RenderFragment)(text => text.AddContent(11, "Please select")));
            options.CloseComponent();

            // The same sequence numbers are reused on every pass of the loop. Each pass captures
            // its own contactList, so every option shows its own Name.
            foreach (var contactList in _model!.ContactLists)
            {
                options.OpenComponent<MudSelectItem<int?>>(12);
                options.AddComponentParameter(13, "Value", (int?)contactList.Id);
                options.AddAttribute(14, "ChildContent", (RenderFragment)(text => text.AddContent(15, contactList.Name)));
                options.CloseComponent();
            }
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
