/*
 * A MudBlazor dialog that creates a user. On init it fetches a create model from the auth API and,
 * only when that succeeds, wraps it in an EditContext whose whole-form and per-field validation
 * events run FrontEndValidation. Until then the dialog renders only a Loading component. The form
 * submit and the Create button both go to SubmitAsync: client validation runs first, then a
 * regenerated copy of the model is posted. A 400 response loads server errors into the validation
 * store; any other status closes the dialog, reloads the parent table and shows a success
 * snackbar.
 */
using PELDERIX.ClientServices.Web.Client.Components.Management.Users.Create.Model;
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
using static PELDERIX.ClientServices.Web.Client.Components.Management.Users.Create.Model.CreateUser;

namespace PELDERIX.ClientServices.Web.Client.Components.Management.Users.Create;

[Authorize(Policy = "IsEnabled")]
public class CreateUserDialog : ComponentBase
{
    private ValidationMessageStore _validationErrors;
    /// <summary>
    /// One validator instance, reused by every whole-form and per-field validation run.
    /// </summary>
    private CreateUserValidator? _validator = new();
    private EditContext? _editContext;
    private Request? _model;
    private string? _primaryRoleDescription;
    private List<KeyValuePair<string, string>>? _secondaryRoleDescriptions;

    [Inject] private HttpClients.AuthClient _authClient {  get; set; }
    [Inject] private ISnackbar _snackbar { get; set; }
    [Parameter] public EventCallback ReloadTable { get; set; }
    [CascadingParameter] MudDialogInstance _mudDialog { get; set; }

    /// <summary>
    /// Bound two-way to the secondary select; it is copied into the model only at submit time.
    /// </summary>
    private IEnumerable<string>? _secondaryRoles { get; set; }

    /// <summary>
    /// On a non-success status nothing is assigned, so _model stays null and BuildRenderTree keeps
    /// showing the loading indicator.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        var response = await _authClient.GetAsync("api/User/Create/V1");

        if (response.IsSuccessStatusCode)
        {
            var model = await response.Content.ReadFromJsonAsync<Request>();
            _model = model;
            _editContext = new(_model);
            // Validate() in SubmitAsync raises OnValidationRequested, so this handler runs on
            // every submit; OnFieldChanged fires on each individual field edit.
            _editContext.OnValidationRequested += ValidateAllAsync;
            _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;

            // Messages added to this store are attached to the EditContext and shown by the form's
            // fields.
            _validationErrors = new ValidationMessageStore(_editContext);
        }
    }

    /// <summary>
    /// Event handler delegates return void, so the awaited validation is started from an async void
    /// method.
    /// </summary>
    private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);
    }

    private async void ValidateTheCurrentFieldAsync(object? sender, FieldChangedEventArgs args)
    {
        await FrontEndValidation.RunForProperty(
            _validationErrors,
            _validator,
            _model,
            _editContext,
            args.FieldIdentifier);
    }

    /// <summary>
    /// Returns false only for a 400 response; any other status is reported to the caller as
    /// success.
    /// </summary>
    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        // Stays null until the user changes the secondary select, in which case the names stored
        // by SecondaryRoleChanged remain on the model.
        if(_secondaryRoles is not null)
        {
            _model.SecondaryRoleNames = _secondaryRoles.ToList();
        }
        // The regenerated copy is posted, not _model itself.
        var postModel = _model.Regenerate();
        var response = await _authClient.PostAsJsonAsync("api/User/Create/V1", postModel);

        if(response.StatusCode == HttpStatusCode.BadRequest)
        {
            _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
            // Forces the form to re-read the validation messages so the server errors appear.
            _editContext.NotifyValidationStateChanged();
            return false;
        }

        return true;
    }

    /// <summary>
    /// Validate() returns false when the validation store holds any message, which skips the POST
    /// entirely.
    /// </summary>
    private async Task SubmitAsync()
    {
        var success = _editContext.Validate();

        if (success)
        {
            success = await RunValidationAndCreateItemAsync();
        }

        if (success)
        {
            // Closes first, then awaits the parent's reload before showing the snackbar.
            _mudDialog.Close();
            await ReloadTable.InvokeAsync();
            _snackbar.Add("User successfully created.", Severity.Success);
        }
    }

    /// <summary>
    /// Primary options carry role Ids as values, so the description is looked up by Id.
    /// </summary>
    private void PrimaryRoleChanged(string value)
    {
        _model.RoleId = value;
        _primaryRoleDescription = _model.Roles.Where(x => x.Id == value).SingleOrDefault().Description;
    }

    /// <summary>
    /// Passed as MultiSelectionTextFunc, so it runs whenever the select builds its display text; it
    /// also stores the names and descriptions on the side. Example: values ["A", "B"] sets
    /// SecondaryRoleNames to that list and returns "A, B".
    /// </summary>
    private string SecondaryRoleChanged(List<string> values)
    {
        _model.SecondaryRoleNames = values;
        _secondaryRoleDescriptions = _model.Roles.Where(x => values.Contains(x.Name)).ToDictionary(x => x.Name, x => x.Description).ToList();
        return string.Join(", ", values.Select(x => x));
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // _model is null until the initial GET succeeds.
        if (_model is null)
        {
            builder.OpenComponent<PELDERIX.ClientServices.Web.Client.Components.Generic.Loading>(0);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<MudGrid>(1);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(3);
            grid.AddAttribute(4, "xs", 12);
            grid.AddAttribute(5, "sm", 12);
            grid.AddAttribute(6, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<EditForm>(7);
                item.AddAttribute(8, "EditContext", _editContext);
                item.AddAttribute(9, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
                // The EditContext argument is ignored; the fragment always renders
                // RenderFormContent against the field _model.
                item.AddAttribute(10, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormContent));
                item.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        builder.CloseComponent();

        // The button sits outside the EditForm, so it calls SubmitAsync directly rather than
        // through form submission.
        builder.OpenComponent<MudGrid>(11);
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(13);
            grid.AddAttribute(14, "xs", 12);
            grid.AddAttribute(15, "sm", 12);
            grid.AddAttribute(16, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<FAButton>(17);
                item.AddAttribute(18, "Color", MudBlazor.Color.Success);
                item.AddAttribute(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitAsync));
                item.AddAttribute(20, "ChildContent", (RenderFragment)(button => button.AddContent(21, "Create")));
                item.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The three text fields use regions 0 to 2 so their inner sequence numbers 0 to 5 do not clash
    /// with the numbers used below.
    /// </summary>
    private void RenderFormContent(RenderTreeBuilder form)
    {
        RenderTextField(form, 0, () => _model.Firstname, "Name", _model.Firstname, value => _model.Firstname = value);
        RenderTextField(form, 1, () => _model.Surname, "Surname", _model.Surname, value => _model.Surname = value);
        RenderTextField(form, 2, () => _model.Email, "Email", _model.Email, value => _model.Email = value);

        form.OpenComponent<FASelect<string>>(3);
        form.AddAttribute(4, "StyleVariant", FAVariant.Primary);
        // The For expression ties the select to RoleId so validation messages for that property
        // show here.
        form.AddAttribute(5, "For", (Expression<Func<string?>>)(() => _model.RoleId));
        form.AddAttribute(6, "Value", _model.RoleId);
        form.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<string>(this, PrimaryRoleChanged));
        form.AddAttribute(8, "Label", "Role");
        form.AddAttribute(9, "Placeholder", "Please select");
        form.AddAttribute(10, "ChildContent", (RenderFragment)(options =>
        {
            options.OpenComponent<MudSelectItem<string>>(11);
            // A disabled null entry serves as the placeholder item.
            options.AddAttribute(12, "Value", (string?)null);
            options.AddAttribute(13, "Disabled", true);
            options.AddAttribute(14, "ChildContent", (RenderFragment)(option => option.AddContent(15, "Please select")));
            options.CloseComponent();

            // Only non-secondary roles are offered here, keyed by Id; the secondary select below
            // lists secondary roles keyed by Name, matching the lookups in the change handlers.
            foreach (var role in _model.Roles.Where(x => !x.IsSecondary))
            {
                options.OpenComponent<MudSelectItem<string>>(16);
                options.AddAttribute(17, "Value", role.Id);
                options.AddAttribute(18, "ChildContent", (RenderFragment)(option => option.AddContent(19, role.Name)));
                options.CloseComponent();
            }
        }));
        form.CloseComponent();

        // Shown only after a primary role with a non-empty description is chosen.
        if (!string.IsNullOrEmpty(_primaryRoleDescription))
        {
            form.OpenComponent<MudText>(20);
            form.AddAttribute(21, "Class", "form-label");
            form.AddAttribute(22, "ChildContent", (RenderFragment)(text => text.AddContent(23, "Role description")));
            form.CloseComponent();

            form.OpenComponent<MudText>(24);
            form.AddAttribute(25, "Typo", Typo.body1);
            form.AddAttribute(26, "Class", "mb-4");
            form.AddAttribute(27, "ChildContent", (RenderFragment)(text => text.AddContent(28, _primaryRoleDescription)));
            form.CloseComponent();
        }

        form.OpenComponent<FASelect<string>>(29);
        form.AddAttribute(30, "StyleVariant", FAVariant.Primary);
        form.AddAttribute(31, "MultiSelection", true);
        form.AddAttribute(32, "MultiSelectionTextFunc", new Func<List<string>, string>(SecondaryRoleChanged));
        form.AddAttribute(33, "Label", "Secondary roles");
        form.AddAttribute(34, "Placeholder", "Please select");
        // _secondaryRoles feeds the selection back in and is reassigned on every change.
        form.AddAttribute(35, "SelectedValues", _secondaryRoles);
        form.AddAttribute(36, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<string>>(this, values => _secondaryRoles = values));
        form.AddAttribute(37, "ChildContent", (RenderFragment)(options =>
        {
            foreach (var role in _model.Roles.Where(x => x.IsSecondary))
            {
                options.OpenComponent<MudSelectItem<string>>(38);
                options.AddAttribute(39, "Value", role.Name);
                options.AddAttribute(40, "ChildContent", (RenderFragment)(option => option.AddContent(41, role.Name)));
                options.CloseComponent();
            }
        }));
        form.CloseComponent();

        // One label and description pair is rendered per selected secondary role, in dictionary
        // order.
        if (_secondaryRoleDescriptions is not null && _secondaryRoleDescriptions.Any())
        {
            foreach (var roleDescription in _secondaryRoleDescriptions)
            {
                form.OpenComponent<MudText>(42);
                form.AddAttribute(43, "Class", "form-label");
                form.AddAttribute(44, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddContent(45, roleDescription.Key);
                    text.AddContent(46, " role description");
                }));
                form.CloseComponent();

                form.OpenComponent<MudText>(47);
                form.AddAttribute(48, "Typo", Typo.body1);
                form.AddAttribute(49, "Class", "mb-4");
                form.AddAttribute(50, "ChildContent", (RenderFragment)(text => text.AddContent(51, roleDescription.Value)));
                form.CloseComponent();
            }
        }
    }

    /// <summary>
    /// Wrapping the component in a region lets each call reuse sequence numbers 0 to 5; the caller
    /// gives each field its own region number.
    /// </summary>
    private void RenderTextField(
        RenderTreeBuilder builder,
        int region,
        Expression<Func<string?>> field,
        string label,
        string? value,
        Action<string?> setValue)
    {
        builder.OpenRegion(region);
        builder.OpenComponent<FATextField<string>>(0);
        builder.AddAttribute(1, "StyleVariant", FAVariant.Primary);
        builder.AddAttribute(2, "For", field);
        builder.AddAttribute(3, "Label", label);
        builder.AddAttribute(4, "Value", value);
        builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
