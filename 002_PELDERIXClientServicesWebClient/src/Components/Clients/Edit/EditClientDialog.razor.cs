/*
 * Loads one client's editable data into a Blazor dialog, validates it as the user edits, and posts
 * the changes back to the server. OnInitializedAsync fetches the model and attaches validation
 * handlers to the EditContext. PreSubmitAsync copies the referrer ids from the selected objects,
 * validates the form, and checks whether the individual referrer is employed by the firm referrer.
 * If so, it submits straight away; if not, it opens a confirmation whose buttons call SubmitAsync
 * and AssignReferrerToEmployerAsync. The create-contact and create-employer dialogs pass new ids
 * back through callbacks that refetch the referrer lists and select the new entry.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.CheckContactEmployer;
using PELDERIX.ClientServices.Web.Client.Components.Clients.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Clients.Edit.Model;
using PELDERIX.ClientServices.Web.Client.Components.Clients.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.ConfirmationDeleteDialog;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.Create;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Employers.Create;
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerContacts.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Authorization;
using MudBlazor;
using System.Net;
using System.Net.Http.Json;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.Edit;

[Authorize(Policy = "IsEnabled")]
public partial class EditClientDialog
{
    /// <summary>
    /// One validator instance is shared by the whole-form handler and the per-field handler.
    /// </summary>
    private readonly EditClientValidator _validator = new();

    private EditContext _editContext
    {
        get; set;
    }

    private ValidationMessageStore _validationErrors
    {
        get; set;
    }

    private EditClient.Request _model
    {
        get; set;
    }

    [CascadingParameter] private MudDialogInstance _mudDialog
    {
        get; set;
    }

    [Inject] private AuthClient _authClient
    {
        get; set;
    }

    [Inject] private ISnackbar _snackbar
    {
        get; set;
    }

    [Inject] private IDialogService _dialogService
    {
        get; set;
    }

    [Inject] private ICurrentUserService _currentUser
    {
        get; set;
    }

    /// <summary>
    /// The load URLs are built from this value, so the Client parameter must be set before
    /// OnInitializedAsync runs.
    /// </summary>
    public int ClientId => Client.Id;

    [Parameter]
    public ViewClient.Response Client { get; set; }

    [Parameter]
    public EventCallback ClientUpdatedAsync
    {
        get; set;
    }

    private bool _showReferrerFields;

    private bool _isClientVerifier;


    protected override async Task OnInitializedAsync()
    {
        // Whether the user can verify is read once, when the dialog opens.
        _isClientVerifier = _currentUser.CanVerify();

        var response = await _authClient.GetAsync($"api/Client/Edit/V1/{ClientId}");

        // On a non-success status nothing is assigned, so _model, _editContext and
        // _validationErrors stay unset.
        if (response.IsSuccessStatusCode is true)
        {
            var viewClient = await response.Content.ReadFromJsonAsync<EditClient.Request>();
            _model = viewClient;
            // The payload holds the referrer ids and the full option lists, and the selected
            // objects are looked up from those lists so the pickers show the current choice.
            // SingleOrDefault gives null when no entry matches, for example when the id is null,
            // and throws if two entries share the id.
            _model.IndividualReferrer = _model.IndividualReferrers.SingleOrDefault(x => x.Id == _model.IndividualReferrerId);
            _model.FirmReferrer = _model.FirmReferrers.SingleOrDefault(x => x.Id == _model.FirmReferrerId);

            _editContext = new EditContext(_model);
            // After these subscriptions, each Validate() call runs the whole-model check, and each
            // field edit runs the check for that property only.
            _editContext.OnValidationRequested += ValidateAllAsync;
            _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;

            // The store is tied to this context, and the validation helpers write their messages
            // into it.
            _validationErrors = new(_editContext);
        }
    }

    private async void ValidateAllAsync(object sender, ValidationRequestedEventArgs args) => await FrontEndValidation.Run<EditClient.Request>(_validationErrors, _validator, _model, _editContext);

    private async void ValidateTheCurrentFieldAsync(object sender, FieldChangedEventArgs args) => await FrontEndValidation.RunForProperty<EditClient.Request>(_validationErrors, _validator, _model, _editContext, args.FieldIdentifier);

    private async Task<bool> RunValidationAndEditItemAsync()
    {
        // The id comes from the Client parameter, so the posted edit always targets the client
        // this dialog was opened for.
        _model.Id = Client.Id;

        // The result of Regenerate is what gets posted, not _model itself.
        var updatedModel = _model.Regenerate();

        var response = await _authClient.PostAsJsonAsync<EditClient.Request>("api/Client/Edit/V1", updatedModel);

        // Only a 400 counts as failure: its body is turned into field messages on the form, and
        // the dialog stays open. Any other status returns true.
        if (response.StatusCode == HttpStatusCode.BadRequest)
        {
            _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();
            return false;
        }
        else
            return true;
    }

    private async Task PreSubmitAsync()
    {
        // The ids are taken from the selected objects, so a cleared picker sends a null id.
        _model.IndividualReferrerId = _model.IndividualReferrer?.Id;
        _model.FirmReferrerId = _model.FirmReferrer?.Id;

        if (_model.IndividualReferrerId is 0 && _model.IndividualReferrer is null)
            _model.IndividualReferrerId = null;

        if (_model.FirmReferrerId is 0 && _model.FirmReferrer is null)
            _model.FirmReferrerId = null;

        // Validate raises OnValidationRequested, which runs ValidateAllAsync, and then reports
        // whether the store holds any messages.
        if (_editContext.Validate())
        {
            // A true result submits directly. A false result asks the user to continue anyway or
            // to link the contact to the employer.
            if (await CheckContactEmployer.CheckContactEmployer.IsContactEmployedByFirmReferrer(_model.IndividualReferrerId, _model.FirmReferrerId, _authClient))
                await SubmitAsync();
            else
                OpenConfirmMismatchDialog();
        }
    }

    private async Task SubmitAsync()
    {
        var submitSuccessful = await RunValidationAndEditItemAsync();

        if (submitSuccessful)
        {
            // The dialog closes and the success message shows before the parent's callback is
            // awaited.
            _mudDialog.Close();

            _snackbar.Add("Client successfully edited!", Severity.Success);

            await ClientUpdatedAsync.InvokeAsync();
        }
    }

    private async Task AssignReferrerToEmployerAsync()
    {
        // A link request is sent only when both referrer ids are set. The response is not read.
        if (_model.IndividualReferrerId is not null)
        {
            if (_model.FirmReferrerId is not null)
            {
                var request = new CreateEmployerContact.Request
                {
                    ContactId = _model.IndividualReferrerId.Value,
                    EmployerId = _model.FirmReferrerId.Value
                };

                var response = await _authClient.PostAsJsonAsync<CreateEmployerContact.Request>("api/EmployerContact/Create/V1", request);
            }
        }
    }

    private void OpenConfirmMismatchDialog()
    {
        // The confirmation component is passed as a RenderFragment so the generic FADialog can
        // host it.
        var parameters = new DialogParameters { ["DialogContent"] = ConfirmMismatchPopupContent() };

        _dialogService.Show<FADialog>("Individual and firm mismatch?", parameters);
    }

    private void ToggleReferrerFields(int value)
    {
        // SourceId is set here as well as the visibility flag, because the source selector goes
        // through this method.
        _showReferrerFields = value == Source.REFERRED.Value;
        _model.SourceId = value;
    }

    private void OpenCreateContactDialog()
    {
        var parameters = new DialogParameters { ["DialogContent"] = CreateContactDialogContent() };

        _dialogService.Show<FADialog>("Create Contact", parameters);
    }

    private void OpenCreateEmployerDialog()
    {
        var parameters = new DialogParameters { ["DialogContent"] = CreateEmployerDialogContent() };

        _dialogService.Show<FADialog>("Create Employer", parameters);
    }

    /// <summary>
    /// The whole edit payload is fetched again so the lists include the newly created contact. Only
    /// the list and the selection are replaced, and the other fields the user has edited in _model
    /// are kept.
    /// </summary>
    private async Task SetNewContactAsync(int contactId)
    {
        var replacementList = await _authClient.GetFromJsonAsync<EditClient.Request>($"api/Client/Edit/V1/{ClientId}");

        _model.IndividualReferrers = replacementList.IndividualReferrers;

        _model.IndividualReferrer = _model.IndividualReferrers.SingleOrDefault(x => x.Id == contactId);

        // The id is set from the argument even if the lookup above found no matching entry. For
        // example, contactId 57 sets the id to 57 whatever the lookup returned.
        _model.IndividualReferrerId = contactId;

        // Re-renders so the picker shows the refreshed list and the new selection.
        StateHasChanged();
    }

    private async Task SetNewEmployerAsync(int employerId)
    {
        var replacementList = await _authClient.GetFromJsonAsync<EditClient.Request>($"api/Client/Edit/V1/{ClientId}");

        _model.FirmReferrers = replacementList.FirmReferrers;

        _model.FirmReferrer = _model.FirmReferrers.SingleOrDefault(x => x.Id == employerId);

        _model.FirmReferrerId = employerId;

        StateHasChanged();
    }

    /// <summary>
    /// An empty or null search returns every contact. Otherwise the match is a case-insensitive
    /// substring of "Firstname Surname", so "n sm" matches John Smith because of the joining space.
    /// </summary>
    private Task<IEnumerable<ViewContact.Response>> ReferrerSearchFunction(string value) =>
        Task.FromResult(
            string.IsNullOrEmpty(value)
                ? _model.IndividualReferrers
                : _model.IndividualReferrers.Where(x => (x.Firstname + " " + x.Surname).Contains(value, StringComparison.InvariantCultureIgnoreCase))
            );

    /// <summary>
    /// Same rule as the contact search, matched against the employer Name alone.
    /// </summary>
    private Task<IEnumerable<ViewEmployer.Response>> EmployerSearchFunction(string value) =>
        Task.FromResult(
            string.IsNullOrEmpty(value)
                ? _model.FirmReferrers
                : _model.FirmReferrers.Where(x => x.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase))
            );

    /// <summary>
    /// The callback is bound to this component, so the id the create dialog returns reaches
    /// SetNewContactAsync.
    /// </summary>
    public RenderFragment CreateContactDialogContent() => builder =>
    {
        builder.OpenComponent<CreateContactDialog>(0);
        builder.AddComponentParameter(1, "ReturnContactId", EventCallback.Factory.Create<int>(this, SetNewContactAsync));
        builder.AddComponentParameter(2, "DontRedirect", true);
        builder.CloseComponent();
    };

    public RenderFragment CreateEmployerDialogContent() => builder =>
    {
        builder.OpenComponent<CreateEmployerDialog>(0);
        // The employer dialog returns its new id through SetNewEmployerAsync, in the same way as
        // the contact dialog.
        builder.AddComponentParameter(1, "ReturnEmployerId", EventCallback.Factory.Create<int>(this, SetNewEmployerAsync));
        builder.AddComponentParameter(2, "DontRedirect", true);
        builder.CloseComponent();
    };

    public RenderFragment ConfirmMismatchPopupContent() => builder =>
    {
        // The confirmation component is reused with custom texts. Continue calls SubmitAsync
        // despite the mismatch, and the secondary callback posts the employer-contact link.
        builder.OpenComponent<ConfirmationDeleteDialog.ConfirmationDeleteDialog>(0);
        builder.AddComponentParameter(1, "PromptText", "The individual referrer contact does not belong to this employer. If you are happy to proceed click continue. If not, click cancel to amend your selections.");
        builder.AddComponentParameter(2, "AcceptButtonText", "Continue");
        builder.AddComponentParameter(3, "EventCallback", EventCallback.Factory.Create(this, SubmitAsync));
        builder.AddComponentParameter(4, "SecondaryEventCallback", EventCallback.Factory.Create(this, AssignReferrerToEmployerAsync));
        builder.AddComponentParameter(5, "SecondaryPromptText", "Do you want to assign them to this employer?");
        builder.CloseComponent();
    };
}
