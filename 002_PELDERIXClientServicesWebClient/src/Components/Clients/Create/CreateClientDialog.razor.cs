/*
 * Code-behind for a Blazor dialog that creates a client. It loads a pre-filled create request from
 * the API, binds it to an EditContext with per-field and whole-form validation, and posts it back
 * on submit. The referrer fields are shown when the source is REFERRED. Individual and firm
 * referrers come from lists held on the model; the nested create dialogs return new ids that
 * trigger a re-fetch of those lists. On submit, the referrer ids are derived from the chosen
 * objects and the form is validated. A failed contact/employer check then opens a confirmation
 * dialog instead of submitting.
 */
using PELDERIX.ClientServices.Web.Client.Authorization.Policies;
using PELDERIX.ClientServices.Web.Client.Authorization;
using PELDERIX.ClientServices.Web.Client.Components.Clients.CheckContactEmployer;
using PELDERIX.ClientServices.Web.Client.Components.Clients.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.Create;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Employers.Create;
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerContacts.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Abstracts;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.Create;

[Authorize(Policy = Policies.IS_ENABLED)]
public partial class CreateClientDialog
{
    /// <summary>
    /// Cascaded dialog instance, used only to close this dialog after a successful create.
    /// </summary>
    [CascadingParameter] private MudDialogInstance _mudDialog { get; set; } = null!;
    [Inject] private AuthClient _authClient { get; set; } = null!;
    [Inject] private ISnackbar _snackbar { get; set; } = null!;
    [Inject] private IDialogService _dialogService { get; set; } = null!;

    /// <summary>
    /// Supplied by the parent and invoked after a successful create so the caller can refresh its
    /// list.
    /// </summary>
    [Parameter] public EventCallback ReloadTable { get; set; }

    /// <summary>
    /// Built on _editContext in OnInitializedAsync and replaced with the server's errors when the
    /// create request returns 400.
    /// </summary>
    private ValidationMessageStore _validationErrors = null!;
    private EditContext _editContext = null!;
    private CreateClient.Request _model = null!;
    private readonly CreateClientValidator _validator = new();
    /// <summary>
    /// Drives the visibility of the referrer inputs and is set only by ToggleReferrerFields.
    /// </summary>
    private bool _showReferrerFields = false;

    /// <summary>
    /// If the GET fails, _model, _editContext and _validationErrors all stay null.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        var response = await _authClient.GetAsync("api/Client/Create/V1");
        if (response.IsSuccessStatusCode)
        {
            var createPopulatedModel = await response.Content.ReadFromJsonAsync<CreateClient.Request>();
            _model = createPopulatedModel!;
            _editContext = new(_model);
            // Both handlers are attached to this context, so the validation messages belong to the
            // same form the markup edits.
            _editContext.OnValidationRequested += ValidateAllAsync;
            _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;
            _validationErrors = new(_editContext);
            // Referrer ids start at 0 and are recomputed from the selected referrer objects in
            // PreSubmitAsync.
            _model.FirmReferrerId = 0;
            _model.IndividualReferrerId = 0;
        }
    }

    /// <summary>
    /// Runs the shared validator over the whole model when the form requests validation, for
    /// example through _editContext.Validate().
    /// </summary>
    private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);
    }

    /// <summary>
    /// Validates only the property that just changed, identified by args.FieldIdentifier.
    /// </summary>
    private async void ValidateTheCurrentFieldAsync(object? sender, FieldChangedEventArgs args)
    {
        await FrontEndValidation.RunForProperty(_validationErrors, _validator, _model, _editContext, args.FieldIdentifier);
    }

    /// <summary>
    /// A 400 response is the only case treated as failure. Its validation errors replace the
    /// message store, and the form is notified so they render. Any other status returns true.
    /// </summary>
    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        var request = _model.Regenerate();

        var response = await _authClient.PostAsJsonAsync("api/Client/Create/V1", request);
        if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
        {
            _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();
            return false;
        }
        return true;
    }

    private async Task PreSubmitAsync()
    {
        // Ids follow the selected objects. For example, a chosen contact with Id 7 gives
        // IndividualReferrerId 7, and no selection gives null.
        _model.IndividualReferrerId = _model.IndividualReferrer?.Id;
        _model.FirmReferrerId = _model.FirmReferrer?.Id;

        if (_model.IndividualReferrerId == 0 && _model.IndividualReferrer == null){
            _model.IndividualReferrerId = null;
        }
        if (_model.FirmReferrerId == 0 && _model.FirmReferrer == null){
            _model.FirmReferrerId = null;
        }

        // Server-side creation is reached only when client-side validation passes.
        if (_editContext.Validate())
        {
            // Both ids, either of which may be null, go to the check. A true result submits
            // straight away; otherwise the user must confirm through the mismatch dialog.
            if (await CheckContactEmployer.CheckContactEmployer.IsContactEmployedByFirmReferrer(_model.IndividualReferrerId, _model.FirmReferrerId, _authClient))
            {
               await SubmitAsync();
            } 
            else 
            {
                OpenConfirmMismatchDialog();
            }
        }
    }

    /// <summary>
    /// Posts an employer-contact link only when both referrer ids are set. The response is not
    /// inspected.
    /// </summary>
    private async Task AssignReferrerToEmployerAsync(){
        if (_model.IndividualReferrerId != null){
            if (_model.FirmReferrerId != null){
                var request = new CreateEmployerContact.Request
                {
                    ContactId = (int)_model.IndividualReferrerId,
                    EmployerId = (int)_model.FirmReferrerId,
                };
                await _authClient.PostAsJsonAsync("api/EmployerContact/Create/V1", request);
            }
        }
    }

    /// <summary>
    /// The dialog closes before the parent reload and the success message, and all three happen
    /// only after a successful create.
    /// </summary>
    private async Task SubmitAsync()
    {
        bool success = await RunValidationAndCreateItemAsync();
        if (success)
        {
            _mudDialog.Close();
            await ReloadTable.InvokeAsync();
            _snackbar.Add("Client successfully created!", Severity.Success);
        }
    }

    private void OpenConfirmMismatchDialog()
    {
        DialogParameters parameters = new()
        {
            ["DialogContent"] = ConfirmMismatchPopupContent()
        };
        // The confirmation dialog is shown but not awaited, so this method returns at once and any
        // submit happens through the callbacks in ConfirmMismatchPopupContent.
        _dialogService.Show<FADialog>("Individual and firm mismatch?", parameters);       
    }

    private void ToggleReferrerFields(int value)
    {
        // Selecting any source other than REFERRED hides the referrer inputs, but previously
        // chosen referrers stay on the model.
        _showReferrerFields = value == Source.REFERRED.Value;
        _model.SourceId = value;
    }

    private void OpenCreateContactDialog()
    {
        DialogParameters parameters = new()
        {
            ["DialogContent"] = CreateContactDialogContent()
        };
        _dialogService.Show<FADialog>("Create Contact", parameters);       
    }

    private void OpenCreateEmployerDialog()
    {
        DialogParameters parameters = new()
        {
            ["DialogContent"] = CreateEmployerDialogContent()
        };
        _dialogService.Show<FADialog>("Create Employer", parameters);
    }

    private async Task SetNewContactAsync(int contactId)
    {
        // The create model is fetched again to get a referrer list that includes the contact just
        // created in the nested dialog.
        var response = await _authClient.GetFromJsonAsync<CreateClient.Request>("api/Client/Create/V1");
        _model.IndividualReferrers = response!.IndividualReferrers;
        // If the new id is not in the refreshed list, the selection is null but the id is still
        // stored.
        _model.IndividualReferrer = _model.IndividualReferrers.SingleOrDefault(x => x.Id == contactId);
        _model.IndividualReferrerId = contactId;
        // Forces a re-render so the newly selected referrer shows in the form.
        StateHasChanged();
    }

    private async Task SetNewEmployerAsync(int employerId)
    {
        // Same refresh as SetNewContactAsync, applied to the firm referrer list and selection.
        var response = await _authClient.GetFromJsonAsync<CreateClient.Request>("api/Client/Create/V1");
        _model.FirmReferrers = response!.FirmReferrers;
        _model.FirmReferrer = _model.FirmReferrers.SingleOrDefault(x => x.Id == employerId);
        _model.FirmReferrerId = employerId;
        StateHasChanged();
    }

    /// <summary>
    /// An empty search returns the whole list; otherwise it matches against "Firstname Surname",
    /// ignoring case. For example, "n sm" matches "John Smith".
    /// </summary>
    private Task<IEnumerable<ViewContact.Response>> ReferrerSearchFunction(string value)
        => Task.FromResult(string.IsNullOrEmpty(value)
                ? _model.IndividualReferrers
                : _model.IndividualReferrers
                    .Where(x => (x.Firstname + " " + x.Surname).Contains(value, StringComparison.InvariantCultureIgnoreCase)));

    /// <summary>
    /// An empty search returns all firms; otherwise it does a case-insensitive substring match on
    /// Name.
    /// </summary>
    private Task<IEnumerable<ViewEmployer.Response>> EmployerSearchFunction(string value)
        => Task.FromResult(string.IsNullOrEmpty(value)
                ? _model.FirmReferrers
                : _model.FirmReferrers
                    .Where(x => x.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase)));

    /// <summary>
    /// The nested create-contact dialog reports the new id back through SetNewContactAsync, with
    /// DontRedirect set to true.
    /// </summary>
    public RenderFragment CreateContactDialogContent() => builder =>
    {
        builder.OpenComponent<CreateContactDialog>(0);
        builder.AddComponentParameter(1, "ReturnContactId", EventCallback.Factory.Create<int>(this, SetNewContactAsync));
        builder.AddComponentParameter(2, "DontRedirect", true);
        builder.CloseComponent();
    };

    /// <summary>
    /// The nested create-employer dialog reports the new id back through SetNewEmployerAsync, with
    /// DontRedirect set to true.
    /// </summary>
    public RenderFragment CreateEmployerDialogContent() => builder =>
    {
        builder.OpenComponent<CreateEmployerDialog>(0);
        builder.AddComponentParameter(1, "ReturnEmployerId", EventCallback.Factory.Create<int>(this, SetNewEmployerAsync));
        builder.AddComponentParameter(2, "DontRedirect", true);
        builder.CloseComponent();
    };

    /// <summary>
    /// Content for the mismatch confirmation. The main callback submits the client, and the
    /// secondary callback links the individual referrer to the firm referrer.
    /// </summary>
    public RenderFragment ConfirmMismatchPopupContent() => builder =>
    {
        builder.OpenComponent<ConfirmationDeleteDialog.ConfirmationDeleteDialog>(0);
        builder.AddComponentParameter(1, "PromptText", "The individual referrer contact does not belong to this employer. If you are happy to proceed click continue. If not, click cancel to amend your selections.");
        builder.AddComponentParameter(2, "AcceptButtonText", "Continue");
        builder.AddComponentParameter(3, "EventCallback", EventCallback.Factory.Create(this, SubmitAsync));
        builder.AddComponentParameter(4, "SecondaryEventCallback", EventCallback.Factory.Create(this, AssignReferrerToEmployerAsync));
        builder.AddComponentParameter(5, "SecondaryPromptText", "Do you want to assign them to this employer?");
        builder.CloseComponent();
    };
}
