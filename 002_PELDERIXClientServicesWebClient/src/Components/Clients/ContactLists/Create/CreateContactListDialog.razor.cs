/*
 * Renders a dialog form for a new contact list, with a name field, two invoice checkboxes and a
 * Create button, and posts it to the API. OnInitializedAsync builds a single request model and an
 * EditContext around it. It wires handlers that run the client-side validator over the whole model
 * or over one changed field, writing messages into a shared message store. SubmitAsync validates
 * locally first and, only if that passes, stamps the request with ClientId and posts it. A 400
 * response maps server errors back onto the form, a success reads the new list id, and any other
 * status navigates to an error page. After a successful create, the dialog closes, the parent's
 * table reload callback runs, a view dialog for the new list opens, and a success snackbar is
 * shown.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View;
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Components;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Linq.Expressions;
using System.Net;
using static PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.Create.Model.CreateContactList;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.Create;

#pragma warning disable S125
#pragma warning disable S1135

[Authorize(Policy = "IsEnabled")]
public class CreateContactListDialog : ComponentBase
{
    #region Injects
    [Inject] private AuthClient _authClient { get; set; } = default!;
    [Inject] private NavigationManager _navigationManager { get; set; } = default!;
    [Inject] private ISnackbar _snackbar { get; set; } = default!;
    [Inject] private IDialogService _dialogService { get; set; } = default!;
    #endregion

    #region Parameters
    /// <summary>
    /// Supplied by the parent. It is invoked after a successful create and also passed on to the
    /// view dialog, so that dialog can trigger the reload too.
    /// </summary>
    [Parameter] public EventCallback ReloadContactListsTable { get; set; }
    /// <summary>
    /// Copied into the request just before posting, so the value current at submit time is the one
    /// sent.
    /// </summary>
    [Parameter] public int ClientId { get; set; }
    #endregion

    #region CascadingParameters/Values
    /// <summary>
    /// The enclosing MudBlazor dialog, closed once the create succeeds.
    /// </summary>
    [CascadingParameter] private MudDialogInstance _mudDialog { get; set; } = default!;
    #endregion

    #region Properties
    /// <summary>
    /// Messages shown against the form fields; filled by the client-side handlers and replaced from
    /// a 400 response.
    /// </summary>
    private ValidationMessageStore _validationErrors = default!;
    private EditContext _editContext = default!;
    private readonly CreateContactListValidator _validator = new();
    /// <summary>
    /// The one request instance the form fields read and write; it is posted as-is.
    /// </summary>
    private Request _model = default!;
    /// <summary>
    /// Set from the body of a successful create response and passed to the view dialog.
    /// </summary>
    private int _contactListId;
    #endregion

    #region CoreLifeCycle
    protected override Task OnInitializedAsync()
    {
        _model = new Request();
        // The context must wrap the model, so the model is created first. The message store is
        // then created on this context so its messages appear on the form.
        _editContext = new EditContext(_model);
        // Runs on every EditContext.Validate(), which SubmitAsync calls.
        _editContext.OnValidationRequested += ValidateAllAsync;
        // Each field edit re-validates just that field rather than the whole model.
        _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;
        _validationErrors = new ValidationMessageStore(_editContext);
        return Task.CompletedTask;
    }
    #endregion

    #region Rendering
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Until initialization assigns the model, a Loading placeholder is rendered instead of the
        // form.
        if (_model != null)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<MudItem>(2);
                gridBuilder.AddComponentParameter(3, "xs", 12);
                gridBuilder.AddComponentParameter(4, "sm", 12);
                gridBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<EditForm>(6);
                    itemBuilder.AddComponentParameter(7, "EditContext", _editContext);
                    // Submitting the form goes through the same SubmitAsync as the Create button.
                    itemBuilder.AddComponentParameter(8, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
                    itemBuilder.AddAttribute(9, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
                    {
                        formBuilder.OpenComponent<FATextField<string>>(10);
                        // Identifies the Name property, so validation messages keyed to that field
                        // show under this input.
                        formBuilder.AddComponentParameter(11, "For", (Expression<Func<string>>)(() => _model.Name));
                        formBuilder.AddComponentParameter(12, "Label", "Name");
                        formBuilder.AddComponentParameter(13, "Value", _model.Name);
                        // Writes each edit straight back into the request model.
                        formBuilder.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model.Name = value));
                        formBuilder.CloseComponent();

                        formBuilder.OpenComponent<MudPaper>(16);
                        formBuilder.AddComponentParameter(17, "Class", "d-flex");
                        formBuilder.AddComponentParameter(18, "Elevation", 0);
                        formBuilder.AddAttribute(19, "ChildContent", (RenderFragment)(paperBuilder =>
                        {
                            paperBuilder.OpenComponent<MudText>(20);
                            paperBuilder.AddComponentParameter(21, "Class", "align-content-center");
                            paperBuilder.AddComponentParameter(22, "Typo", Typo.h6);
                            paperBuilder.AddAttribute(23, "ChildContent", (RenderFragment)(textBuilder =>
                            {
                                textBuilder.AddContent(24, "Send invoices to this contact list?:");
                            }));
                            paperBuilder.CloseComponent();

                            paperBuilder.OpenComponent<FACheckBox<bool>>(26);
                            // Same binding pattern as the name field, targeting the invoice-send
                            // flag.
                            paperBuilder.AddComponentParameter(27, "For", (Expression<Func<bool>>)(() => _model.IsInvoiceSendContactList));
                            paperBuilder.AddComponentParameter(28, "Value", _model.IsInvoiceSendContactList);
                            paperBuilder.AddComponentParameter(29, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.IsInvoiceSendContactList = value));
                            paperBuilder.CloseComponent();
                        }));
                        formBuilder.CloseComponent();

                        formBuilder.OpenComponent<MudPaper>(31);
                        formBuilder.AddComponentParameter(32, "Class", "d-flex");
                        formBuilder.AddComponentParameter(33, "Elevation", 0);
                        formBuilder.AddAttribute(34, "ChildContent", (RenderFragment)(paperBuilder =>
                        {
                            paperBuilder.OpenComponent<MudText>(35);
                            paperBuilder.AddComponentParameter(36, "Class", "align-content-center");
                            paperBuilder.AddComponentParameter(37, "Typo", Typo.h6);
                            paperBuilder.AddAttribute(38, "ChildContent", (RenderFragment)(textBuilder =>
                            {
                                textBuilder.AddContent(39, "Use this contact list to chase invoices?:");
                            }));
                            paperBuilder.CloseComponent();

                            paperBuilder.OpenComponent<FACheckBox<bool>>(41);
                            paperBuilder.AddComponentParameter(42, "For", (Expression<Func<bool>>)(() => _model.IsInvoiceChaseContactList));
                            paperBuilder.AddComponentParameter(43, "Value", _model.IsInvoiceChaseContactList);
                            paperBuilder.AddComponentParameter(44, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.IsInvoiceChaseContactList = value));
                            paperBuilder.CloseComponent();
                        }));
                        formBuilder.CloseComponent();
                    }));
                    itemBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudGrid>(46);
            builder.AddAttribute(47, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<MudItem>(48);
                gridBuilder.AddComponentParameter(49, "xs", 12);
                gridBuilder.AddComponentParameter(50, "sm", 12);
                gridBuilder.AddAttribute(51, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<FAButton>(52);
                    itemBuilder.AddComponentParameter(53, "Color", Color.Success);
                    // The button sits outside the EditForm, so it calls SubmitAsync directly
                    // rather than through form submission.
                    itemBuilder.AddComponentParameter(54, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitAsync));
                    itemBuilder.AddAttribute(55, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(56, "Create");
                    }));
                    itemBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<Loading>(57);
        builder.CloseComponent();
    }
    #endregion

    #region Methods
    /// <summary>
    /// Matches the EditContext event signature; runs the validator over the whole model and records
    /// messages in the store.
    /// </summary>
    private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);
    }

    /// <summary>
    /// Validates only the field named by args.FieldIdentifier.
    /// </summary>
    private async void ValidateTheCurrentFieldAsync(object? sender, FieldChangedEventArgs args)
    {
        await FrontEndValidation.RunForProperty(_validationErrors, _validator, _model, _editContext, args.FieldIdentifier);
    }

    /// <summary>
    /// Posts the request and sorts the outcome into three cases. A 400 puts the server's validation
    /// errors onto the form and returns false. Any 2xx parses the body as the new id and returns
    /// true. Anything else navigates to the error page with the status code, for example 500 gives
    /// "error?statusCode=500", and returns false.
    /// </summary>
    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        _model.ClientId = ClientId;
        var response = await _authClient.PostAsJsonAsync("api/ContactList/Create/V1", _model);
        if (response.StatusCode == HttpStatusCode.BadRequest)
        {
            // The returned store is tied to the edit context, and NotifyValidationStateChanged
            // makes the form re-render with the server messages.
            _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();
            return false;
        }
        if (response.IsSuccessStatusCode)
        {
            // The body is read as the new id in plain text, e.g. "42" becomes 42.
            _contactListId = int.Parse(await response.Content.ReadAsStringAsync());
            return true;
        }
        _navigationManager.NavigateTo($"error?statusCode={(int)response.StatusCode}");
        return false;
    }

    private async Task SubmitAsync()
    {
        // Validate raises OnValidationRequested, which runs ValidateAllAsync, and returns false
        // when the context holds any validation messages.
        var isValid = _editContext.Validate();
        if (isValid)
        {
            // The server is called only when the client check passed, so an empty name is stopped
            // before any request.
            isValid = await RunValidationAndCreateItemAsync();
        }

        if (isValid)
        {
            // The steps run in order: close this dialog, refresh the parent table, open the view
            // dialog titled with the new list's name, then show the snackbar.
            _mudDialog.Close();
            await ReloadContactListsTable.InvokeAsync();
            await OpenViewContactListDialog(_model.Name, _contactListId);
            _snackbar.Add("List successfully created.", Severity.Success);
        }
    }

    /// <summary>
    /// Shows an FADialog titled with the list name, whose DialogContent parameter is the view
    /// fragment; it returns right after Show, without waiting for the dialog to close.
    /// </summary>
    private Task OpenViewContactListDialog(string contactListName, int contactListId)
    {
        DialogParameters parameters = new DialogParameters();
        parameters["DialogContent"] = ViewContactListDialogContent(contactListId);

        _dialogService.Show<FADialog>(contactListName, parameters);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Builds a fragment that renders ViewContactListDialog for the given id and hands it the same
    /// reload callback.
    /// </summary>
    public RenderFragment ViewContactListDialogContent(int contactListId) => builder =>
    {
        builder.OpenComponent<ViewContactListDialog>(58);
        builder.AddComponentParameter(59, "ContactListId", contactListId);
        builder.AddComponentParameter(60, "ReloadContactListsTable", ReloadContactListsTable);
        builder.CloseComponent();
    };
    #endregion
}
