/*
 * Shows a dialog form for creating a role and submits it to the API. OnInitializedAsync loads a
 * default Request from the server and wires an EditContext and a ValidationMessageStore to it;
 * until that succeeds, only a Loading component renders. Field edits and full submits both run
 * client-side validation with CreateRoleValidator. SubmitAsync then posts the model and, on a 400
 * response, maps the server's errors back onto the form. A successful create closes the dialog,
 * asks the parent to reload its table and shows a success snackbar.
 */
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.Components.Management.Roles.Create.Model;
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
using System.Net.Http.Json;
using static PELDERIX.ClientServices.Web.Client.Components.Management.Roles.Create.Model.CreateRole;

namespace PELDERIX.ClientServices.Web.Client.Components.Management.Roles.Create;

[Authorize(Policy = "IsEnabled")]
public class CreateRoleDialog : ComponentBase
{
    /// <summary>
    /// One validator instance is reused for every field check and full-form check.
    /// </summary>
    private readonly CreateRoleValidator _validator = new();
    private ValidationMessageStore? _validationErrors;
    private EditContext? _editContext;
    private Request? _model;

    [CascadingParameter] private MudDialogInstance? _mudDialog { get; set; }
    [Inject] private AuthClient _authClient { get; set; } = default!;
    [Inject] private ISnackbar _snackbar { get; set; } = default!;

    /// <summary>
    /// Invoked after a successful create so the caller can refresh its data.
    /// </summary>
    [Parameter] public EventCallback ReloadTable { get; set; }

    protected override async Task OnInitializedAsync()
    {
        var response = await _authClient.GetAsync("api/Role/Create/V1");

        // On a non-success status nothing below is set, so _model stays null and BuildRenderTree
        // keeps rendering Loading.
        if (response.IsSuccessStatusCode)
        {
            var defaultData = await response.Content.ReadFromJsonAsync<Request>();

            _model = defaultData;

            // The handlers and the message store are bound to this EditContext, so they must be
            // created after it, and only once the model exists.
            _editContext = new EditContext(_model!);
            _editContext.OnValidationRequested += ValidateAllAsync;
            _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;

            _validationErrors = new ValidationMessageStore(_editContext);
        }
    }

    /// <summary>
    /// Event handlers have fixed void signatures, hence async void; the result of
    /// FrontEndValidation.Run is discarded.
    /// </summary>
    private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
    {
        _ = await FrontEndValidation.Run(_validationErrors!, _validator, _model!, _editContext!);
    }

    private async void ValidateTheCurrentFieldAsync(object? sender, FieldChangedEventArgs args)
    {
        // Passes the changed field's identifier to FrontEndValidation.RunForProperty; its result
        // is discarded.
        _ = await FrontEndValidation.RunForProperty(_validationErrors!, _validator, _model!, _editContext!, args.FieldIdentifier);
    }

    /// <summary>
    /// Only a 400 response counts as failure. The response, EditContext and model go to
    /// GetValidationErrorsAsync, whose result replaces _validationErrors, and the form is told to
    /// redraw its messages. Every other status returns true.
    /// </summary>
    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        var response = await _authClient.PostAsJsonAsync("api/Role/Create/V1", _model);

        if (response.StatusCode == HttpStatusCode.BadRequest)
        {
            _validationErrors = await response.GetValidationErrorsAsync(_editContext!, _model!);
            _editContext!.NotifyValidationStateChanged();

            return false;
        }
        return true;
    }

    private async Task SubmitAsync()
    {
        // Validate raises OnValidationRequested, which runs ValidateAllAsync, and returns true
        // only when the EditContext holds no messages. The server is called only in that case.
        var creationSuccessful = _editContext!.Validate();

        if (creationSuccessful)
        {
            creationSuccessful = await RunValidationAndCreateItemAsync();
        }

        if (creationSuccessful)
        {
            // Reached only after both the client and server checks pass; the dialog closes first,
            // then the parent table reloads and the snackbar shows.
            _mudDialog!.Close();
            await ReloadTable.InvokeAsync();
            _snackbar.Add("Role successfully created.", Severity.Success);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Copied to a local so every lambda below captures the same non-null instance checked
        // here.
        var model = _model;

        if (model == null)
        {
            // Uses a sequence number distinct from the form's, because this branch returns before
            // anything else is added.
            builder.OpenComponent<Loading>(58);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "EditContext", _editContext);
        // Submitting the EditForm and clicking the Create button below both end in SubmitAsync.
        builder.AddComponentParameter(2, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
        {
            formBuilder.OpenComponent<MudGrid>(4);
            formBuilder.AddComponentParameter(5, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<MudItem>(6);
                // In the 12-column grid, each field takes a full row on extra-small screens and
                // half a row from sm up.
                gridBuilder.AddComponentParameter(7, "xs", 12);
                gridBuilder.AddComponentParameter(8, "sm", 6);
                gridBuilder.AddComponentParameter(9, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<FATextField<string>>(10);
                    itemBuilder.AddComponentParameter(11, "StyleVariant", FAVariant.Primary);
                    // The For expression ties the field to the model's Name, so the EditContext's
                    // change events and messages map to it.
                    itemBuilder.AddComponentParameter(12, "For", (Expression<Func<string?>>)(() => model.Name));
                    itemBuilder.AddComponentParameter(13, "Label", "Name");
                    itemBuilder.AddComponentParameter(14, "Value", model.Name);
                    // Value plus ValueChanged form the two-way binding that writes edits straight
                    // into the model.
                    itemBuilder.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.Name = value));
                    itemBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<MudItem>(17);
                gridBuilder.AddComponentParameter(18, "xs", 12);
                gridBuilder.AddComponentParameter(19, "sm", 6);
                gridBuilder.AddComponentParameter(20, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<MudText>(21);
                    itemBuilder.AddComponentParameter(22, "Class", "form-label");
                    itemBuilder.AddComponentParameter(23, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(24, "Is secondary role:")));
                    itemBuilder.CloseComponent();

                    itemBuilder.OpenComponent<FACheckBox<bool>>(26);
                    itemBuilder.AddComponentParameter(27, "For", (Expression<Func<bool>>)(() => model.IsSecondary));
                    itemBuilder.AddComponentParameter(28, "Checked", model.IsSecondary);
                    itemBuilder.AddComponentParameter(29, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => model.IsSecondary = value));
                    itemBuilder.AddComponentParameter(30, "ChildContent", (RenderFragment)(checkBoxBuilder =>
                    {
                        checkBoxBuilder.OpenComponent<MudText>(31);
                        checkBoxBuilder.AddComponentParameter(32, "Typo", Typo.body2);
                        // The label beside the checkbox shows the current value as Yes or No.
                        checkBoxBuilder.AddComponentParameter(33, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(34, model.IsSecondary ? "Yes" : "No")));
                        checkBoxBuilder.CloseComponent();
                    }));
                    itemBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<MudItem>(36);
                gridBuilder.AddComponentParameter(37, "xs", 12);
                // Description spans the full row at every size.
                gridBuilder.AddComponentParameter(38, "sm", 12);
                gridBuilder.AddComponentParameter(39, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<FATextField<string>>(40);
                    itemBuilder.AddComponentParameter(41, "StyleVariant", FAVariant.Primary);
                    itemBuilder.AddComponentParameter(42, "For", (Expression<Func<string?>>)(() => model.Description));
                    itemBuilder.AddComponentParameter(43, "Label", "Description");
                    itemBuilder.AddComponentParameter(44, "Value", model.Description);
                    itemBuilder.AddComponentParameter(45, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.Description = value));
                    itemBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            formBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // Sits outside the EditForm, so the button calls SubmitAsync through its own OnClick
        // rather than through form submission.
        builder.OpenComponent<MudGrid>(47);
        builder.AddComponentParameter(48, "ChildContent", (RenderFragment)(gridBuilder =>
        {
            gridBuilder.OpenComponent<MudItem>(49);
            gridBuilder.AddComponentParameter(50, "xs", 12);
            gridBuilder.AddComponentParameter(51, "sm", 12);
            gridBuilder.AddComponentParameter(52, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<FAButton>(53);
                itemBuilder.AddComponentParameter(54, "Color", Color.Success);
                itemBuilder.AddComponentParameter(55, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitAsync));
                itemBuilder.AddComponentParameter(56, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(57, "Create")));
                itemBuilder.CloseComponent();
            }));
            gridBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
