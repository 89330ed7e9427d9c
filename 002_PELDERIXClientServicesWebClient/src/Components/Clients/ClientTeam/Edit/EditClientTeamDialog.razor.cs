/*
 * Dialog component that loads one client team member's role settings from the API, lets the user
 * edit the role type and the owner and lead flags, and posts them back. OnInitializedAsync fetches
 * the record into _model and builds the EditContext and message store that the validation handlers
 * and the form share. Submitting runs the client-side validator first and then the post; a 400
 * response is mapped into field messages, while success closes the dialog, shows a snackbar and
 * invokes ReloadTable.
 */
using FluentValidation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.Library.Validation;
using System.Net;
using System.Net.Http.Json;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.Library.Abstracts;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.ClientServices.Web.Client.Components.Generic;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientTeam.Edit
{
    /// <summary>
    /// Access is governed by the named "IsEnabled" authorization policy, and the whole UI is
    /// emitted by hand in BuildRenderTree below.
    /// </summary>
    [Authorize(Policy = "IsEnabled")]
    public class EditClientTeamDialog : ComponentBase
    {
        #region [Data]

        /// <summary>
        /// Holds the field messages shown in the form, and is replaced by the store built from a
        /// 400 response in RunValidationAndUpdateItemAsync.
        /// </summary>
        private ValidationMessageStore _validationErrors;
        private EditContext _editContext;

        private readonly EditClientTeamValidator _validator = new();
        /// <summary>
        /// Bound to the form inputs, and null until the GET succeeds; it stays null if the load
        /// fails, which keeps the loading view on screen.
        /// </summary>
        private Model.EditClientTeam.Request _model;

        /// <summary>
        /// Supplied by the enclosing MudBlazor dialog and closed after a successful update.
        /// </summary>
        [CascadingParameter] MudDialogInstance _mudDialog { get; set; }

        [Inject] private AuthClient _authClient { get; set; }
        [Inject] private ISnackbar _snackbar { get; set; }

        #endregion

        #region [Properties]

        [Parameter] public EventCallback ReloadTable { get; set; }

        /// <summary>
        /// Together with UserId, this identifies the team member in both the GET query and the
        /// posted body.
        /// </summary>
        [Parameter] public int ClientId { get; set; }

        [Parameter] public string UserId { get; set; }

        #endregion

        #region [Life Cycle Methods]

        protected override async Task OnInitializedAsync()
        {
            // Loads the current values for this user and client; a non-success status leaves
            // _model null, and nothing further is set up.
            var response = await _authClient.GetAsync($"api/ClientTeam/Edit/V1?userId={UserId}&clientId={ClientId}");

            if (response.IsSuccessStatusCode)
            {
                var model = await response.Content.ReadFromJsonAsync<Model.EditClientTeam.Request>();
                _model = model;
                _editContext = new EditContext(_model);
                // Submit-time validation checks the whole model, while OnFieldChanged validates
                // only the field that changed.
                _editContext.OnValidationRequested += ValidateAllAsync;
                _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;
                _validationErrors = new ValidationMessageStore(_editContext);
            }
        }

        #endregion

        #region [Validation]

        /// <summary>
        /// Handler for EditContext.Validate, which hands the store, validator, model and context to
        /// FrontEndValidation.Run to check the whole model.
        /// </summary>
        private async void ValidateAllAsync(object sender, ValidationRequestedEventArgs args)
            => await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);

        /// <summary>
        /// args.FieldIdentifier names the input that changed, such as the IsClientLead checkbox, so
        /// only that property is checked.
        /// </summary>
        private async void ValidateTheCurrentFieldAsync(object sender, FieldChangedEventArgs args)
            => await FrontEndValidation.RunForProperty(_validationErrors, _validator, _model, _editContext, args.FieldIdentifier);

        /// <summary>
        /// Posts the edited values and reports the outcome: a 400 Bad Request yields false after
        /// its messages are loaded into the form, and any other status yields true.
        /// </summary>
        private async Task<bool> RunValidationAndUpdateItemAsync()
        {
            // Sends a copy rather than the bound instance, so setting ClientId and UserId below
            // does not change the form's model.
            var outgoingModel = _model.Regenerate();

            outgoingModel.ClientId = ClientId;
            outgoingModel.UserId = UserId;

            var response = await _authClient.PostAsJsonAsync("api/ClientTeam/Edit/V1", outgoingModel);

            if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                // The server's messages are mapped onto _model's fields and the returned store
                // becomes the active one; NotifyValidationStateChanged then makes the form
                // re-render them.
                _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
                _editContext.NotifyValidationStateChanged();
                return false;
            }
            return true;
        }

        #endregion

        #region [Misc Methods]

        /// <summary>
        /// Wired to both the EditForm OnSubmit and the Update button, which sits outside the form
        /// in a separate grid.
        /// </summary>
        private async Task SubmitAsync()
        {
            // Validate raises OnValidationRequested and reports whether the context holds no
            // messages; the post is attempted only when this is true.
            var isValid = _editContext.Validate();

            if (isValid)
            {
                isValid = await RunValidationAndUpdateItemAsync();
            }

            if (isValid)
            {
                // The dialog closes before ReloadTable is awaited, so the refresh runs after the
                // dialog is gone.
                _mudDialog.Close();
                _snackbar.Add("Client team member successfully updated.", MudBlazor.Severity.Success);
                await ReloadTable.InvokeAsync();
            }
        }

        #endregion

        #region [Rendering]

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The form is built only once _model is set; otherwise the Loading component at the
            // end is rendered.
            if (_model != null)
            {
                // Sequence numbers are fixed per source position so Blazor's diff can match frames
                // across renders, and the numbers inside the role loop repeat for each item.
                builder.OpenComponent<MudGrid>(0);
                builder.AddAttribute(1, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    gridBuilder.OpenComponent<MudItem>(2);
                    gridBuilder.AddAttribute(3, "xs", 12);
                    gridBuilder.AddAttribute(4, "sm", 12);
                    gridBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenComponent<EditForm>(6);
                        itemBuilder.AddAttribute(7, "EditContext", _editContext);
                        itemBuilder.AddAttribute(8, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
                        itemBuilder.AddAttribute(9, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
                        {
                            formBuilder.OpenComponent<FASelect<int>>(10);
                            formBuilder.AddAttribute(11, "StyleVariant", FAVariant.Primary);
                            // The For expression supplies the field identifier that links this
                            // input to its validation messages.
                            formBuilder.AddAttribute(12, "For", (System.Linq.Expressions.Expression<Func<int>>)(() => _model.ClientRoleTypeId));
                            formBuilder.AddAttribute(13, "Label", "Client role type");
                            formBuilder.AddAttribute(14, "Value", _model.ClientRoleTypeId);
                            // Value is passed one way, so this callback is what writes the chosen
                            // role back into _model.
                            formBuilder.AddAttribute(15, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { _model.ClientRoleTypeId = value; }));
                            formBuilder.AddAttribute(16, "ChildContent", (RenderFragment)(selectBuilder =>
                            {
                                // Each ClientRoleType becomes one option: its Value is the
                                // submitted id, and the item itself is rendered as the option
                                // text.
                                foreach (var item in Enumeration.GetAll<ClientRoleType>())
                                {
                                    selectBuilder.OpenComponent<MudSelectItem<int>>(17);
                                    selectBuilder.AddAttribute(18, "Value", item.Value);
                                    selectBuilder.AddAttribute(19, "ChildContent", (RenderFragment)(optionBuilder =>
                                    {
                                        optionBuilder.AddContent(20, item);
                                    }));
                                    selectBuilder.CloseComponent();
                                }
                            }));
                            formBuilder.CloseComponent();

                            formBuilder.OpenComponent<FACheckBox<bool>>(22);
                            formBuilder.AddAttribute(23, "Class", "mb-3");
                            formBuilder.AddAttribute(24, "For", (System.Linq.Expressions.Expression<Func<bool>>)(() => _model.IsClientOwner));
                            formBuilder.AddAttribute(25, "Value", _model.IsClientOwner);
                            formBuilder.AddAttribute(26, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { _model.IsClientOwner = value; }));
                            formBuilder.AddAttribute(27, "ChildContent", (RenderFragment)(labelBuilder =>
                            {
                                // Markup content is emitted as raw HTML, so the line break and the
                                // italics render in the label.
                                labelBuilder.AddMarkupContent(28, "Client Owner.<br>");
                                labelBuilder.AddMarkupContent(29, "<i>The client owner is the ultimate decision maker on the client</i>");
                            }));
                            formBuilder.CloseComponent();

                            formBuilder.OpenComponent<FACheckBox<bool>>(31);
                            formBuilder.AddAttribute(32, "For", (System.Linq.Expressions.Expression<Func<bool>>)(() => _model.IsClientLead));
                            formBuilder.AddAttribute(33, "Value", _model.IsClientLead);
                            formBuilder.AddAttribute(34, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { _model.IsClientLead = value; }));
                            formBuilder.AddAttribute(35, "ChildContent", (RenderFragment)(labelBuilder =>
                            {
                                labelBuilder.AddMarkupContent(36, "Client Lead.<br>");
                                labelBuilder.AddMarkupContent(37, "<i>The client lead is the main day to day contact on the client who makes sure that things get done</i>");
                            }));
                            formBuilder.CloseComponent();
                        }));
                        itemBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();
                }));
                builder.CloseComponent();

                builder.OpenComponent<MudGrid>(39);
                builder.AddAttribute(40, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    gridBuilder.OpenComponent<MudItem>(41);
                    gridBuilder.AddAttribute(42, "xs", 12);
                    gridBuilder.AddAttribute(43, "sm", 12);
                    gridBuilder.AddAttribute(44, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenComponent<FAButton>(45);
                        itemBuilder.AddAttribute(46, "Color", Color.Success);
                        itemBuilder.AddAttribute(47, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitAsync));
                        itemBuilder.AddAttribute(48, "ChildContent", (RenderFragment)(buttonBuilder =>
                        {
                            buttonBuilder.AddContent(49, "Update");
                        }));
                        itemBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                // Stops here so the loading indicator is not rendered beside the form.
                return;
            }

            // Shown while the GET is pending, and kept on screen if the GET did not succeed.
            builder.OpenComponent<Loading>(50);
            builder.CloseComponent();
        }

        #endregion
    }
}
