/*
 * Loads an existing contact list from the API when the dialog initialises, binds it to an edit
 * context wired for client-side validation, and posts it back on submit. Client validation checks
 * the whole form when validation is requested and one property on each field change, all writing
 * into one shared message store. A 400 reply swaps in the server's errors and leaves the dialog
 * open. Any other reply closes the dialog, asks the parent to reload its table and shows a success
 * snackbar.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.Edit.Model;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using System.Net;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.Edit;

[Authorize(Policy = "IsEnabled")]
public partial class EditContactListDialog
{
    [Inject] private AuthClient _authClient { get; set; }

    [Inject] private ISnackbar _snackbar { get; set; }

    [Parameter] public EventCallback ReloadContactListsTable { get; set; }

    [Parameter] public int ContactListId { get; set; }

    [Parameter] public int ClientId { get; set; }

    [CascadingParameter] MudDialogInstance _mudDialog { get; set; }

    private ValidationMessageStore _validationErrors;
    private EditContext _editContext;
    private readonly EditContactListValidator _validator = new EditContactListValidator();
    private EditContactList.Request _model;

    protected override async Task OnInitializedAsync()
    {
        // On a non-success status nothing is assigned, so _model, _editContext and
        // _validationErrors stay null.
        var response = await _authClient.GetAsync($"api/ContactList/Edit/V1/{ContactListId}");
        if (response.IsSuccessStatusCode)
        {
            var model = await response.Content.ReadFromJsonAsync<EditContactList.Request>();
            _model = model;
            _editContext = new EditContext(_model);
            _editContext.OnValidationRequested += ValidateAllAsync;
            _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;
            // The store is bound to this edit context, and both validation handlers read and write
            // it through the shared field.
            _validationErrors = new ValidationMessageStore(_editContext);
        }
    }

    /// <summary>
    /// The handler is async void because the EditContext event delegates return void, so the caller
    /// does not await the validation.
    /// </summary>
    private async void ValidateAllAsync(object sender, ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);
    }

    private async void ValidateTheCurrentFieldAsync(object sender, FieldChangedEventArgs args)
    {
        await FrontEndValidation.RunForProperty(_validationErrors, _validator, _model, _editContext, args.FieldIdentifier);
    }

    /// <summary>
    /// Posts the edited model. A 400 reply is turned into messages on the edit context, and any
    /// other status returns true.
    /// </summary>
    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        var createItemResponse = await _authClient.PostAsJsonAsync("api/ContactList/Edit/V1", _model);
        if (createItemResponse.StatusCode == HttpStatusCode.BadRequest)
        {
            _validationErrors = await createItemResponse.GetValidationErrorsAsync(_editContext, _model);
            // Without this notification the form would not re-render the server errors now held in
            // the store.
            _editContext.NotifyValidationStateChanged();
            return false;
        }
        return true;
    }

    private async Task SubmitAsync()
    {
        bool isValid = _editContext.Validate();

        if (isValid)
        {
            isValid = await RunValidationAndCreateItemAsync();
        }

        if (isValid)
        {
            // The dialog closes before the parent reload is awaited, and the snackbar appears only
            // after that reload finishes.
            _mudDialog.Close();
            await ReloadContactListsTable.InvokeAsync();
            _snackbar.Add($"List successfully updated.", Severity.Success);
        }
    }
}
