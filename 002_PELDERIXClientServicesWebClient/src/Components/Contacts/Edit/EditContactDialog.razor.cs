/*
 * Loads one contact into a form in a MudBlazor dialog, validates it on the client and posts the
 * edit back. OnInitializedAsync fetches the contact by ContactId and builds the EditContext and
 * message store that the validation handlers and Submit share. Submit runs client validation, then
 * the POST. A BadRequest reply shows server errors in the form, while any other status closes the
 * dialog and raises ContactUpdatedAsync.
 */
using PELDERIX.ClientServices.Web.Client.Components.Contacts.Edit.Model;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.ClientServices.Web.Client.Validation.Contacts;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using System.Net;
using EditContactRequest = PELDERIX.ClientServices.Web.Client.Components.Contacts.Edit.Model.EditContact.Request;

namespace PELDERIX.ClientServices.Web.Client.Components.Contacts.Edit;

[Authorize(Policy = "IsEnabled")]
public partial class EditContactDialog
{
    [Inject] private AuthClient authClient { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Parameter] public int ContactId { get; set; } = 0;
    [Parameter] public EventCallback ContactUpdatedAsync { get; set; }
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; } = null!;

    private readonly EditContactValidator _validator = new();

    private EditContext _editContext = null!;
    private ValidationMessageStore _validationErrors = null!;

    /// <summary>
    /// Stays null if the GET fails, because the form state is only built on success.
    /// </summary>
    private EditContactRequest? _model = null!;

    protected override async Task OnInitializedAsync()
    {
        var response = await authClient.GetAsync($"api/Contact/Edit/V1/{ContactId}");

        if (response.IsSuccessStatusCode)
        {
            EditContactRequest _model = await response.Content.ReadFromJsonAsync<EditContactRequest>();
            this._model = _model;
            _editContext = new EditContext(_model);
            // Validate calls and field edits on this context go through FrontEndValidation.
            _editContext.OnValidationRequested += ValidateAll;
            _editContext.OnFieldChanged += ValidateTheCurrentField;

            _validationErrors = new ValidationMessageStore(_editContext);
        }
    }

    /// <summary>
    /// Checks the whole model, raised by _editContext.Validate() in Submit.
    /// </summary>
    private async void ValidateAll(object? sender, ValidationRequestedEventArgs args) => await FrontEndValidation.Run<EditContactRequest>
    (_validationErrors, _validator, _model!, _editContext);

    /// <summary>
    /// Checks only the field that just changed.
    /// </summary>
    private async void ValidateTheCurrentField(object? sender, FieldChangedEventArgs args) => await FrontEndValidation.RunForProperty<EditContactRequest>
    (_validationErrors, _validator, _model!, _editContext, args.FieldIdentifier);

    private async Task<bool> RunValidationAndEditItem()
    {
        // The Id comes from the parameter, so the POST targets this dialog's contact whatever the
        // loaded body held.
        _model!.Id = ContactId;
        var regeneratedModel = _model.Regenerate();

        var response = await authClient.PostAsJsonAsync("api/Contact/Edit/V1", regeneratedModel);

        if (response.StatusCode == HttpStatusCode.BadRequest)
        {
            // Server errors replace the message store, and the notify call makes the form show
            // them.
            _validationErrors = await response.GetValidationErrorsAsync<EditContactRequest>(_editContext, _model);
            _editContext.NotifyValidationStateChanged();
            return false;
        }
        return true;
    }

    private async Task Submit()
    {
        // Raises OnValidationRequested, which runs ValidateAll.
        bool success = _editContext.Validate();

        if (success)
        {
            success = await RunValidationAndEditItem();
        }
        if (success)
        {
            MudDialog.Close();
            Snackbar.Add("Contact successfully edited!", Severity.Success);
            await ContactUpdatedAsync.InvokeAsync();
        }
    }
}
