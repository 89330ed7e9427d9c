/*
 * Renders a dialog that loads one role by id, lets the user edit its name, description and
 * secondary flag, and posts the result back. OnInitializedAsync fills the shared _model,
 * _editContext and _validationErrors. The validation handlers, the submit path and rendering all
 * depend on those fields, so only a loading placeholder shows until the load succeeds. Client
 * rules from EditRoleValidator run per changed field and for the whole form. SubmitAsync then
 * posts to the server, shows any rule failures the server reports on the form, and on success
 * closes the dialog, asks the parent to reload its table and shows a notice.
 */
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.Components.Management.Roles.Edit.Model;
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

namespace PELDERIX.ClientServices.Web.Client.Components.Management.Roles.Edit;

[Authorize(Policy = "IsEnabled")]
public class EditRoleDialog : ComponentBase
{
    #region Private Fields

    /// <summary>
    /// One validator instance is created per dialog and reused for every field-level and whole-form
    /// check.
    /// </summary>
    private readonly EditRoleValidator _validator = new();

    /// <summary>
    /// Tied to _editContext. Client rule failures land here, and after a 400 answer the store is
    /// replaced by the one built from the server's errors.
    /// </summary>
    private ValidationMessageStore? _validationErrors;
    private EditContext? _editContext;
    private EditRole.Request? _model;

    #endregion Private Fields

    #region Parameters and CascadingParameters

    [CascadingParameter] private MudDialogInstance? _mudDialog { get; set; }

    #endregion Parameters and CascadingParameters

    #region Dependency Injection

    [Inject] private AuthClient? _authClient { get; set; }

    [Inject] private ISnackbar? _snackbar { get; set; }

    #endregion Dependency Injection

    #region Initializer

    /// <summary>
    /// Appended directly to the load URL, so the parent must set it before the component
    /// initialises.
    /// </summary>
    [Parameter] public string RoleId { get; set; } = null!;

    /// <summary>
    /// Invoked after a successful update, after the dialog has already been closed.
    /// </summary>
    [Parameter] public EventCallback ReloadTable { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // The id is concatenated onto the route; for example, RoleId "abc" requests
        // api/Role/Edit/V1/abc.
        HttpResponseMessage getRoleByIdResponse = await _authClient!.GetAsync("api/Role/Edit/V1/" + RoleId, false);
        // On a non-success status all three fields stay null, and BuildRenderTree keeps showing
        // the Loading component.
        if (getRoleByIdResponse.IsSuccessStatusCode)
        {
            EditRole.Request model = (await getRoleByIdResponse.Content.ReadFromJsonAsync<EditRole.Request>())!;
            _model = model;
            _editContext = new EditContext(_model);
            // These handlers are attached before the message store exists, so they must not fire
            // before initialisation finishes; they only run on user edits or submission.
            _editContext.OnValidationRequested += ValidateAllAsync;
            _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;
            _validationErrors = new ValidationMessageStore(_editContext);
        }
    }

    #endregion Initializer

    #region Validation Event Handlers

    /// <summary>
    /// Runs whenever _editContext.Validate() is called, which SubmitAsync does first.
    /// </summary>
    private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run(_validationErrors!, _validator, _model!, _editContext!);
    }

    /// <summary>
    /// Re-checks only the field that changed, identified by args.FieldIdentifier.
    /// </summary>
    private async void ValidateTheCurrentFieldAsync(object? sender, FieldChangedEventArgs args)
    {
        await FrontEndValidation.RunForProperty(_validationErrors!, _validator, _model!, _editContext!,
            args.FieldIdentifier);
    }

    #endregion Validation Event Handlers

    #region Form Event Handler

    #region Update

    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        // Posts the whole model, including the unchanged Id, to the same route without the id
        // suffix.
        HttpResponseMessage response = await _authClient!.PostAsJsonAsync("api/Role/Edit/V1", _model!, false);
        if (response.StatusCode == HttpStatusCode.BadRequest)
        {
            // A 400 answer is mapped onto the form. NotifyValidationStateChanged makes the inputs
            // redraw with the new messages.
            _validationErrors = await response.GetValidationErrorsAsync(_editContext!, _model!);
            _editContext!.NotifyValidationStateChanged();
            return false;
        }

        return true;
    }

    private async Task SubmitAsync()
    {
        // Client rules run first; the server is only contacted when they pass.
        bool shouldUpdate = _editContext!.Validate();

        if (shouldUpdate)
            shouldUpdate = await RunValidationAndCreateItemAsync();

        if (shouldUpdate)
        {
            // Closing comes before the table reload and the success notice.
            _mudDialog!.Close();
            await ReloadTable.InvokeAsync();
            _snackbar!.Add("Role successfully updated.", Severity.Success);
        }
    }

    #endregion Update

    #endregion Form Event Handler

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_model == null)
        {
            // No form is built without a model, because the field lambdas dereference _model.
            builder.OpenComponent<Loading>(0);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<EditForm>(1);
        builder.AddComponentParameter(2, nameof(EditForm.EditContext), _editContext);
        builder.AddComponentParameter(3, nameof(EditForm.OnSubmit),
            EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
        // The form's context argument is ignored; the fields read and write _model directly.
        builder.AddComponentParameter(4, nameof(EditForm.ChildContent),
            (RenderFragment<EditContext>)(_ => RenderFormFields));
        builder.CloseComponent();

        // The action grid is a sibling of the EditForm rather than inside it, so the Update button
        // calls SubmitAsync itself instead of submitting the form.
        builder.OpenComponent<MudGrid>(5);
        builder.AddComponentParameter(6, nameof(MudGrid.ChildContent), (RenderFragment)RenderActions);
        builder.CloseComponent();
    }

    private void RenderFormFields(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddComponentParameter(1, nameof(MudGrid.ChildContent), (RenderFragment)(grid =>
        {
            // Name takes half a row from the sm breakpoint up and the full row on extra-small
            // screens; Description at sequence 4 always takes the full row.
            RenderItem(grid, 2, 6, field => RenderTextField(field, "Name", () => _model!.Name,
                _model!.Name, value => _model!.Name = value));
            RenderItem(grid, 3, 6, RenderSecondaryField);
            RenderItem(grid, 4, 12, field => RenderTextField(field, "Description", () => _model!.Description!,
                _model!.Description!, value => _model!.Description = value));
        }));
        builder.CloseComponent();
    }

    private void RenderSecondaryField(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, nameof(MudText.Class), "form-label");
        builder.AddComponentParameter(2, nameof(MudText.ChildContent),
            (RenderFragment)(label => label.AddContent(0, "Is secondary role:")));
        builder.CloseComponent();

        builder.OpenComponent<FACheckBox<bool>>(3);
        // The For expression ties the checkbox to the IsSecondary field of the edit context.
        builder.AddComponentParameter(4, "For", (Expression<Func<bool>>)(() => _model!.IsSecondary));
        builder.AddComponentParameter(5, "Value", _model!.IsSecondary);
        builder.AddComponentParameter(6, "ValueChanged",
            EventCallback.Factory.Create<bool>(this, value => _model!.IsSecondary = value));
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudText>(0);
            content.AddComponentParameter(1, nameof(MudText.Typo), Typo.body1);
            content.AddComponentParameter(2, nameof(MudText.ChildContent),
                (RenderFragment)(text => text.AddContent(0, _model!.IsSecondary ? "Yes" : "No")));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The field expression identifies the property for validation, value is the current text, and
    /// setValue writes edits back into _model.
    /// </summary>
    private void RenderTextField(RenderTreeBuilder builder, string label, Expression<Func<string>> field,
        string value, Action<string> setValue)
    {
        builder.OpenComponent<FATextField<string>>(0);
        builder.AddComponentParameter(1, "StyleVariant", FAVariant.Primary);
        builder.AddComponentParameter(2, "For", field);
        builder.AddComponentParameter(3, "Label", label);
        builder.AddComponentParameter(4, "Value", value);
        builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.CloseComponent();
    }

    private void RenderActions(RenderTreeBuilder builder)
    {
        RenderItem(builder, 0, 12, item =>
        {
            item.OpenComponent<FAButton>(0);
            item.AddComponentParameter(1, "Color", Color.Success);
            item.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitAsync));
            item.AddComponentParameter(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Update")));
            item.CloseComponent();
        });
    }

    /// <summary>
    /// Wraps content in a MudItem that is full width on xs and sm columns wide from small screens
    /// up; for example, sm 6 gives half a row. The region gives each call its own sequence scope,
    /// so the inner numbers 0 to 3 can repeat across calls.
    /// </summary>
    private static void RenderItem(RenderTreeBuilder builder, int sequence, int sm, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "sm", sm);
        builder.AddComponentParameter(3, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    #endregion Rendering
}
