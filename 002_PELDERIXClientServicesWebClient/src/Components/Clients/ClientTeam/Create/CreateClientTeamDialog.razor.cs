/*
 * Shows a dialog that adds a user to a client's team. On initialization it fetches a prefilled
 * request for ClientId, including the selectable users, sorts those users by first name, and wires
 * an EditContext whose events run the FluentValidation rules in the browser. Until that model
 * exists the render tree shows only a loading component; after that it shows a form with a
 * searchable user dropdown, a role-type select and two checkboxes, plus a separate Create button.
 * Submitting validates locally and posts a trimmed copy of the request. A 400 response is mapped
 * back onto the form; any other response closes the dialog, reloads the parent table and shows a
 * snackbar.
 */
using System.Linq.Expressions;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientTeam.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.Components.Management.Users.Model.View;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Abstracts;
using PELDERIX.Library.Validation;
using FluentValidation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientTeam.Create
{
    [Authorize(
        Policy = "IsEnabled"
    )]
    public class CreateClientTeamDialog : ComponentBase
    {
        /// <summary>
        /// Cascaded from the hosting dialog; SubmitAsync closes it only after local and server
        /// validation both pass.
        /// </summary>
        [CascadingParameter] private MudDialogInstance _mudDialog { get; set; } = null!;
        [Inject] private AuthClient _authClient { get; set; } = null!;
        [Inject] private ISnackbar _snackbar { get; set; } = null!;
        /// <summary>
        /// Created together with _editContext in OnInitializedAsync, and replaced by the store
        /// built from a 400 response in RunValidationAndCreateItemAsync.
        /// </summary>
        private ValidationMessageStore? _validationErrors = null!;
        private EditContext? _editContext = null!;
        private readonly CreateClientTeamValidator _validator = new();
        /// <summary>
        /// Stays null unless the GET succeeds, and BuildRenderTree shows Loading while it is null,
        /// so a failed GET leaves the dialog on the loading indicator.
        /// </summary>
        private CreateClientTeam.Request? _model;
        [Parameter] public EventCallback ReloadTable { get; set; }
        [Parameter] public int ClientId { get; set; }

        protected override async Task OnInitializedAsync()
        {
            var response = await _authClient.GetAsync($"api/ClientTeam/Create/V1/{ClientId}");

            if (response.IsSuccessStatusCode)
            {
                _model =
                    (await response.Content.ReadFromJsonAsync<CreateClientTeam.Request>())!;

                // The list is sorted once here, so both the full list for an empty search and the
                // filtered results come out ordered by first name.
                _model.Users = _model.Users.OrderBy(x => x.Firstname);

                _editContext = new EditContext(_model);
                // EditContext events need void-returning handlers, which is why both handlers are
                // async void. EditContext.Validate in SubmitAsync raises OnValidationRequested and
                // so reaches ValidateAllAsync.
                _editContext.OnValidationRequested += ValidateAllAsync;
                _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;
                _validationErrors = new ValidationMessageStore(_editContext);
            }
        }

        private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
        {
            await FrontEndValidation.Run(_validationErrors!, _validator, _model!, _editContext!);
        }

        private async void ValidateTheCurrentFieldAsync(object? sender, FieldChangedEventArgs args)
        {
            await FrontEndValidation.RunForProperty(_validationErrors!, _validator, _model!, _editContext!,
                args.FieldIdentifier);
        }

        private async Task<bool> RunValidationAndCreateItemAsync()
        {
            // Regenerate copies UserId but not User, so the selected user's Id must be copied
            // across first. The validator requires a non-empty User before this point is reached.
            _model.UserId = _model.User!.Id;
            // Regenerate leaves out User and Users, so the posted body carries only ids and flags.
            // ClientId is then set from the dialog parameter, so the post targets the client the
            // dialog was opened for.
            var request = _model.Regenerate();
            request.ClientId = ClientId;


            var response = await _authClient.PostAsJsonAsync("api/ClientTeam/Create/V1", request);


            // Only a 400 is treated as a failure here. Every other status code falls through to
            // return true.
            switch (response.StatusCode)
            {
                case System.Net.HttpStatusCode.BadRequest:
                {
                    // The returned store replaces the current one, and the notify call makes the
                    // form re-render with the server's messages.
                    _validationErrors = await response.GetValidationErrorsAsync(_editContext!, _model);
                    _editContext!.NotifyValidationStateChanged();
                    return false;
                }
            }

            return true;
        }

        private async Task SubmitAsync()
        {
            // Raises OnValidationRequested and then returns whether the context holds no
            // validation messages.
            var validated = _editContext!.Validate();

            if (validated)
                validated = await RunValidationAndCreateItemAsync();

            if (validated)
            {
                // The dialog closes first, then the parent table reloads, and only after that the
                // success snackbar is shown.
                _mudDialog.Close();
                await ReloadTable.InvokeAsync();
                _snackbar.Add("Client team member successfully created.", MudBlazor.Severity.Success);
            }
        }

        /// <summary>
        /// Search callback for the user dropdown. It matches against "Firstname Surname", ignoring
        /// case. For example, "ann" matches both "Ann Lee" and "Joanne Smith". A null or empty
        /// value returns the whole sorted list.
        /// </summary>
        private Task<IEnumerable<ViewUser.Response>> DefaultSearchFunction(string value)
        {
            // if text is null or empty, show complete list
            if (string.IsNullOrEmpty(value))
                return Task.FromResult(_model!.Users);


            return Task.FromResult(
                _model.Users.Where(x => (x.Firstname + " " + x.Surname).Contains(value,
                    StringComparison.InvariantCultureIgnoreCase)));
        }

        /// <summary>
        /// The sequence numbers run 0–50 for the form, 52–62 for the button and 63 for the loading
        /// view. Each number must stay fixed for its source position, because the renderer uses
        /// them to diff.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_model == null)
            {
                builder.OpenComponent<Loading>(63);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<MudGrid>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(2);
                grid.AddAttribute(3, "xs", 12);
                grid.AddAttribute(4, "sm", 12);
                grid.AddAttribute(5, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<EditForm>(6);
                    item.AddAttribute(7, "EditContext", _editContext);
                    // Both the form's own submit and the Create button's OnClick route to
                    // SubmitAsync.
                    item.AddAttribute(8, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
                    item.AddAttribute(9, "ChildContent",
                        (RenderFragment<EditContext>)(context => form => BuildFormFields(form)));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.CloseComponent();

            // This second grid sits outside the EditForm, so its button reaches SubmitAsync
            // through its own OnClick rather than through form submission.
            builder.OpenComponent<MudGrid>(52);
            builder.AddAttribute(53, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(54);
                grid.AddAttribute(55, "xs", 12);
                grid.AddAttribute(56, "sm", 12);
                grid.AddAttribute(57, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<FAButton>(58);
                    item.AddAttribute(59, "Color", Color.Success);
                    item.AddAttribute(60, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitAsync));
                    item.AddAttribute(61, "ChildContent", (RenderFragment)(button => button.AddContent(62, "Create")));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Each For expression ties an input to a model property for validation messages, and each
        /// ValueChanged callback writes the new value straight back into _model.
        /// </summary>
        private void BuildFormFields(RenderTreeBuilder form)
        {
            form.OpenComponent<FATooltip>(10);
            form.AddAttribute(11, "FullWidth", true);
            form.AddAttribute(12, "TooltipText", "Start searching to refine results");
            form.AddAttribute(13, "ChildContent", (RenderFragment)(tooltip =>
            {
                tooltip.OpenComponent<FASearchableDropdown<ViewUser.Response>>(14);
                tooltip.AddAttribute(15, "Label", "User");
                tooltip.AddAttribute(16, "For", (Expression<Func<ViewUser.Response>>)(() => _model!.User!));
                tooltip.AddAttribute(17, "SearchFunc",
                    new Func<string, Task<IEnumerable<ViewUser.Response>>>(DefaultSearchFunction));
                // The dropdown shows at most 20 matching users at a time.
                tooltip.AddAttribute(18, "MaxItems", (int?)20);
                tooltip.AddAttribute(19, "ToStringFunc",
                    new Func<ViewUser.Response?, string?>(u => u != null ? u.Firstname + " " + u.Surname : null));
                tooltip.AddAttribute(20, "Value", _model!.User);
                tooltip.AddAttribute(21, "ValueChanged",
                    EventCallback.Factory.Create<ViewUser.Response>(this, value => { _model!.User = value; }));
                tooltip.CloseComponent();
            }));
            form.CloseComponent();

            form.OpenComponent<FASelect<int>>(23);
            form.AddAttribute(24, "StyleVariant", FAVariant.Primary);
            form.AddAttribute(25, "For", (Expression<Func<int>>)(() => _model!.ClientRoleTypeId));
            form.AddAttribute(26, "Label", "Client role type");
            form.AddAttribute(27, "Value", _model!.ClientRoleTypeId);
            form.AddAttribute(28, "ValueChanged",
                EventCallback.Factory.Create<int>(this, value => { _model!.ClientRoleTypeId = value; }));
            form.AddAttribute(29, "ChildContent", (RenderFragment)(select =>
            {
                // One option is rendered for every ClientRoleType. The bound value is
                // roleType.Value, and the option label is the enumeration item itself.
                foreach (var roleType in Enumeration.GetAll<ClientRoleType>())
                {
                    select.OpenComponent<MudSelectItem<int>>(30);
                    select.AddAttribute(31, "Value", roleType.Value);
                    select.AddAttribute(32, "ChildContent", (RenderFragment)(option => option.AddContent(33, roleType)));
                    select.CloseComponent();
                }
            }));
            form.CloseComponent();

            form.OpenComponent<FACheckBox<bool>>(35);
            form.AddAttribute(36, "CheckBoxClass", "mb-3");
            form.AddAttribute(37, "For", (Expression<Func<bool>>)(() => _model!.IsClientOwner));
            form.AddAttribute(38, "Value", _model!.IsClientOwner);
            form.AddAttribute(39, "ValueChanged",
                EventCallback.Factory.Create<bool>(this, value => { _model!.IsClientOwner = value; }));
            form.AddAttribute(40, "ChildContent", (RenderFragment)(checkBox =>
            {
                // AddMarkupContent inserts these strings as HTML, so the tags render as a line
                // break and italics.
                checkBox.AddMarkupContent(41, "Client Owner.<br>");
                checkBox.AddMarkupContent(42, "<i>The client owner is the ultimate decision maker on the client</i>");
            }));
            form.CloseComponent();

            form.OpenComponent<FACheckBox<bool>>(44);
            form.AddAttribute(45, "For", (Expression<Func<bool>>)(() => _model!.IsClientLead));
            form.AddAttribute(46, "Value", _model!.IsClientLead);
            form.AddAttribute(47, "ValueChanged",
                EventCallback.Factory.Create<bool>(this, value => { _model!.IsClientLead = value; }));
            form.AddAttribute(48, "ChildContent", (RenderFragment)(checkBox =>
            {
                checkBox.AddMarkupContent(49, "Client Lead.<br>");
                checkBox.AddMarkupContent(50,
                    "<i>The client lead is the main day to day contact on the client who makes sure that things get done</i>");
            }));
            form.CloseComponent();
        }
    }

    /// <summary>
    /// Client-side rules, run by FrontEndValidation on submit and on each field change.
    /// CascadeMode.Stop shows only the first failing message for ClientRoleTypeId. A value of 0 is
    /// rejected, while the model's default of 1 passes.
    /// </summary>
    public class CreateClientTeamValidator : AbstractFormValidator<CreateClientTeam.Request>
    {
        public CreateClientTeamValidator()
        {
            RuleFor(i => i.User)
                .NotEmpty()
                .WithMessage("Please select a user.");

            RuleFor(i => i.ClientRoleTypeId)
                .Cascade(CascadeMode.Stop)
                .NotNull()
                .WithMessage("Please select a client role type.")
                .NotEqual(0)
                .WithMessage("Please select a client role type.");
        }
    }
}
