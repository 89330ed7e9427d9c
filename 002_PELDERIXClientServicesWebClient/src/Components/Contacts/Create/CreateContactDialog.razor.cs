/*
 * A Blazor dialog creates a contact through the API and can then link it to a scheme as a trustee
 * or to an employer as an employer contact. OnInitializedAsync wires an EditContext and message
 * store to the request model, so field and form validation run on the client first. SubmitAsync
 * runs the POSTs and maps any 400 response onto the same form. After linking, it may fetch the
 * contact lists and open a second dialog. The content of that dialog depends on the
 * IsClientSpecific and IsEmployerSpecific flags.
 */
using System.Net;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerContacts.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.Trustees.Create.Model;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Contacts.Create;

[Authorize(Policy = "IsEnabled")]
public partial class CreateContactDialog
{
    [Inject] private AuthClient _authClient { get; set; } = null!;

    [Inject] private ISnackbar _snackbar { get; set; } = null!;

    [Inject] private NavigationManager _navigationManager { get; set; } = null!;

    [Inject] private IDialogService _dialogService { get; set; } = null!;

    /// <summary>
    /// Supplied by the enclosing MudBlazor dialog. SubmitAsync dereferences it only on the branches
    /// that close the dialog.
    /// </summary>
    [CascadingParameter] private MudDialogInstance? _mudDialog { get; set; }

    [Parameter] public EventCallback ReloadTable { get; set; }

    [Parameter] public EventCallback<int> ReturnContactId { get; set; }

    [Parameter] public int ClientId { get; set; }

    [Parameter] public int? SchemeId { get; set; }

    [Parameter] public int? EmployerId { get; set; }

    [Parameter] public bool IsClientSpecific { get; set; }

    [Parameter] public bool IsEmployerSpecific { get; set; }

    [Parameter] public bool DontRedirect { get; set; }

    private readonly CreateContactValidator _validator = new();

    private readonly CreateContact.Request _model = new();

    /// <summary>
    /// Both link request models are filled with the new contact id only after the contact exists,
    /// then posted as they are.
    /// </summary>
    private readonly CreateTrustee.Request _trusteeModel = new();

    private readonly CreateEmployerContact.Request _employerContactModel = new();

    /// <summary>
    /// Starts as the store attached in OnInitializedAsync, and a 400 response replaces it with the
    /// store built from the server's errors.
    /// </summary>
    private ValidationMessageStore _validationErrors = null!;

    private EditContext _editContext = null!;

    /// <summary>
    /// Stays 0 until creation succeeds. After that it feeds the trustee or employer link, the
    /// contact-list dialog and the redirect URL.
    /// </summary>
    private int _contactId = 0;

    protected override Task OnInitializedAsync()
    {
        _editContext = new EditContext(_model);
        // These handlers return void to match the EditContext event signatures, so the EditContext
        // does not wait for the validation they start.
        _editContext.OnValidationRequested += ValidateAllAsync;
        _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;
        _validationErrors = new ValidationMessageStore(_editContext);

        return Task.CompletedTask;
    }

    private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
        => await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);

    private async void ValidateTheCurrentFieldAsync(object? sender, FieldChangedEventArgs args)
        => await FrontEndValidation.RunForProperty(_validationErrors, _validator, _model, _editContext,
            args.FieldIdentifier);

    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        // The posted body comes from Regenerate on _model rather than from _model itself.
        var request = _model.Regenerate();

        var response = await _authClient.PostAsJsonAsync($"api/Contact/Create/V1", request);

        // A null response counts as failure and adds no field messages.
        if (response is null) return false;

        // A 400 maps the server's messages onto fields of _model, and NotifyValidationStateChanged
        // makes the form redraw them.
        if (response.StatusCode == HttpStatusCode.BadRequest)
        {
            _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();

            return false;
        }

        // The body is read as plain integer text, e.g. "42" becomes 42. A non-numeric body throws
        // here.
        _contactId = int.Parse(await response.Content.ReadAsStringAsync());

        // If SchemeId and EmployerId are both set, both links run in turn. Either failing returns
        // false after the contact has already been created.
        if (SchemeId.HasValue)
        {
            if (!await CreateTrusteeFromNewContactAsync(_contactId)) return false;

            await ReloadTable.InvokeAsync();
        }

        if (EmployerId.HasValue)
        {
            if (!await CreateEmployerContactFromNewContactAsync(_contactId)) return false;

            await ReloadTable.InvokeAsync();
        }

        return true;
    }

    private async Task<bool> CreateTrusteeFromNewContactAsync(int contactId)
    {
        _trusteeModel.ContactId = contactId;
        // Safe to unwrap because the only caller checks SchemeId.HasValue first.
        _trusteeModel.SchemeId = SchemeId!.Value;

        var response = await _authClient.PostAsJsonAsync($"api/Trustee/Create/V1", _trusteeModel);

        // Only 400 counts as failure here, so any other status returns true. The errors land on
        // the contact form's model, not on the trustee request.
        if (response.StatusCode == HttpStatusCode.BadRequest)
        {
            _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();

            return false;
        }

        return true;
    }

    private async Task<bool> CreateEmployerContactFromNewContactAsync(int contactId)
    {
        _employerContactModel.ContactId = contactId;
        _employerContactModel.EmployerId = EmployerId!.Value;

        var response = await _authClient.PostAsJsonAsync($"api/EmployerContact/Create/V1", _employerContactModel);

        if (response.StatusCode == HttpStatusCode.BadRequest)
        {
            _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();

            return false;
        }

        return true;
    }

    private async Task SubmitAsync()
    {
        // The server is called only if client-side validation passes.
        var isValid = _editContext.Validate();
        if (isValid) isValid = await RunValidationAndCreateItemAsync();

        if (isValid)
        {
            // A scheme or employer link takes precedence over DontRedirect. If neither applies,
            // the user is sent to the contact's page.
            if (SchemeId.HasValue || EmployerId.HasValue)
            {
                _mudDialog!.Close();

                await OpenContactListDialogIfNecessaryAsync();
            }
            else if (DontRedirect)
            {
                _mudDialog!.Close();
                _snackbar.Add("Contact successfully created!", Severity.Success);

                await ReturnContactId.InvokeAsync(_contactId);
            }
            else
            {
                // For example, contact id 42 navigates to /Contacts/42.
                _navigationManager.NavigateTo($"/Contacts/{_contactId}");
                _snackbar.Add("Contact successfully created!", Severity.Success);
            }
        }
    }

    private async Task OpenContactListDialogIfNecessaryAsync()
    {
        // SchemeId wins when both ids are set. For example, scheme 7 and contact 42 query
        // ViewAllByScheme with schemeId=7&contactId=42.
        var url = SchemeId.HasValue
            ? $"api/ContactList/ViewAllByScheme/V1?schemeId={SchemeId}&contactId={_contactId}"
            : $"api/ContactList/ViewAllByEmployer/V1?employerId={EmployerId}&contactId={_contactId}";

        var response = await _authClient.GetFromJsonAsync<ViewAllContactLists.Response>(url);

        // The follow-up dialog opens only when at least one contact list comes back.
        if (response!.ContactLists.Any()) await OpenViewContactListDialog();
    }

    private Task OpenViewContactListDialog()
    {
        var parameters = new DialogParameters
        {
            ["DialogContent"] = OpenAddContactListMemberDialog(ClientId, _contactId)!,
        };

        // Show is not awaited, so this returns as soon as the dialog is requested.
        _dialogService.Show<FADialog>($"Add to existing contact list", parameters);

        return Task.CompletedTask;
    }

    public RenderFragment? OpenAddContactListMemberDialog(int clientId, int contactId)
    {
        // IsClientSpecific wins over IsEmployerSpecific. With neither flag set, the scheme
        // contact-list component is rendered.
        if (IsClientSpecific)
        {
            return b => { b.OpenComponent(0, typeof(Clients.ClientSchemes.ContactList.ClientSchemeContactLists));
                b.AddAttribute(1, "ClientId", clientId);
                b.AddAttribute(2, "ContactId", contactId);
                // Re-wraps the parent's ReloadTable callback with this component as receiver so
                // the child can trigger the same reload.
                b.AddAttribute(3, "ReloadTable", EventCallback.Factory.Create(this, ReloadTable));
                b.CloseComponent(); };
        }

        if (IsEmployerSpecific)
        {
            return b => { b.OpenComponent(0, typeof(PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerContacts.ContactLists.EmployerContactLists));
                b.AddAttribute(1, "ContactId", contactId);
                // A missing EmployerId is passed as 0.
                b.AddAttribute(2, "EmployerId", EmployerId ?? 0);
                b.AddAttribute(3, "ReloadTable", EventCallback.Factory.Create(this, ReloadTable));
                b.CloseComponent(); };
        }

        return b => { b.OpenComponent(0, typeof(PELDERIX.ClientServices.Web.Client.Components.Schemes.Trustees.ContactLists.SchemeContactLists));
            b.AddAttribute(1, "ContactId", contactId);
            // A missing SchemeId is passed as 0.
            b.AddAttribute(2, "SchemeId", SchemeId ?? 0);
            b.AddAttribute(3, "ReloadTable", EventCallback.Factory.Create(this, ReloadTable));
            b.CloseComponent(); };
    }
}
