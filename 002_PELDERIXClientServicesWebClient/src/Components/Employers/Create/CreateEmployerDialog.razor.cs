/*
 * Collects a new employer's details in a dialog form, checks them on the client, posts them to the
 * employer create endpoint, and can then link the new employer to a scheme or to another employer.
 * OnInitializedAsync builds the request models and an EditContext whose validation events write
 * into a shared ValidationMessageStore through FrontEndValidation. SubmitAsync runs client
 * validation first and then RunValidationAndCreateItemAsync, which makes a follow-up create call
 * chosen by SchemeId or EmployerId. On success the dialog closes and either returns the new id
 * through ReturnEmployerId or reloads the table and may navigate to the employer page.
 */
using PELDERIX.ClientServices.Web.Client.Authorization.Policies;
using PELDERIX.ClientServices.Web.Client.Components.Employers.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Employers.RelatedEmployers.Create.Model;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.Library.Validation;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Library.Abstracts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Net;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.Create;

[Authorize(Policy = Policies.IS_ENABLED)]
public partial class CreateEmployerDialog : ComponentBase
{
    private readonly CreateEmployerValidator _validator = new();
    private ValidationMessageStore _validationErrors = null!;
    private EditContext _editContext = null!;
    private CreateEmployer.Request _model = null!;
    private CreateEmployerScheme.Request _employerSchemeModel = null!;
    private CreateRelatedEmployer.Request _relatedEmployerModel = null!;
    [Inject] private AuthClient _authClient { get; set; } = null!;
    [Inject] private ISnackbar _snackbar { get; set; } = null!;
    [Inject] private NavigationManager _navigationManager { get; set; } = null!;
    [Parameter] public EventCallback ReloadTable { get; set; }
    [Parameter] public EventCallback<int> ReturnEmployerId { get; set; }
    [CascadingParameter] private MudDialogInstance _mudDialog { get; set; } = null!;
    [Parameter] public bool DontRedirect { get; set; }
    [Parameter] public int? SchemeId { get; set; }
    [Parameter] public int? EmployerId { get; set; }

    /// <summary>
    /// Holds the id parsed from the create response, which SubmitAsync reads after
    /// RunValidationAndCreateItemAsync returns.
    /// </summary>
    private int _employerId;
    private bool _showCompanyYearEnd = false;
    private string? _sectorName;

    protected override Task OnInitializedAsync()
    {
        _model = new CreateEmployer.Request();
        _employerSchemeModel = new CreateEmployerScheme.Request();
        _relatedEmployerModel = new CreateRelatedEmployer.Request();

        // Sub-sectors are loaded once, sorted by name, and kept on the model, so
        // DefaultSearchFunction filters this in-memory list.
        _model.SubSectors = Enumeration.GetAll<SubSector>().OrderBy(x => x.Name).ToList();

        _editContext = new EditContext(_model);
        // Validate() in SubmitAsync raises OnValidationRequested, so the full rule set runs
        // through ValidateAllAsync, while each edit revalidates only the changed field.
        _editContext.OnValidationRequested += ValidateAllAsync;
        _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;
        _validationErrors = new ValidationMessageStore(_editContext);

        return Task.CompletedTask;
    }

    /// <summary>
    /// The async void signature matches the EditContext event delegate, which must return void.
    /// </summary>
    private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);
    }

    private async void ValidateTheCurrentFieldAsync(object? sender, FieldChangedEventArgs args)
    {
        await FrontEndValidation.RunForProperty(_validationErrors, _validator, _model, _editContext, args.FieldIdentifier);
    }

    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        var request = _model.Regenerate();
        var response = await _authClient.PostAsJsonAsync("api/Employer/Create/V1", request);

        // A null response from AuthClient is treated as a failed create and adds no messages.
        if (response is null) return false;

        if (response.StatusCode == HttpStatusCode.BadRequest)
        {
            // On a 400 the server's validation errors are mapped onto the model's fields and
            // replace the store, and NotifyValidationStateChanged makes the form show them.
            _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();
            return false;
        }

        // The success body is read as the new employer id in plain text, and int.Parse throws if
        // it is not a number.
        _employerId = int.Parse(await response.Content.ReadAsStringAsync());

        // SchemeId is checked first, so when both SchemeId and EmployerId are set only the scheme
        // link is created.
        if (SchemeId != null)
            return await CreateEmployerSchemeAsync(_employerId);
        else if (EmployerId != null)
            return await CreateRelatedEmployerAsync(_employerId);

        return true;
    }

    private async Task SubmitAsync()
    {
        var validationResult = _editContext.Validate();
        if (validationResult)
            validationResult = await RunValidationAndCreateItemAsync();

        if (validationResult)
        {
            if (DontRedirect)
            {
                _mudDialog.Close();
                _snackbar.Add("Employer successfully created!", Severity.Success);
                await ReturnEmployerId.InvokeAsync(_employerId);
            }
            else
            {
                _mudDialog.Close();
                await ReloadTable.InvokeAsync();

                // Navigation to the new employer's page happens only for a standalone create, so
                // when linking to a scheme or another employer the user stays where they are.
                if (SchemeId is null && EmployerId is null)
                    _navigationManager.NavigateTo($"/Employers/{_employerId}");

                _snackbar.Add("Employer successfully created!", Severity.Success);
            }
        }
    }

    private void ToggleCompanyYearEnd(int value)
    {
        // Company year end is shown only for the CLIENT type, but the chosen type value is stored
        // whatever it is.
        _showCompanyYearEnd = value == EmployerType.CLIENT.Value;
        _model.EmployerTypeId = value;
    }

    private void ToggleSelectedSubSector(SubSector subSector)
    {
        // Clearing the selection resets the sub-sector, both ids and the shown sector name
        // together so they stay consistent.
        if (subSector is null)
        {
            _model.SubSector = null;
            _model.SectorId = null;
            _model.SubSectorId = null;
            _sectorName = "";
        }
        else
        {
            _model.SubSector = subSector;
            _model.SectorId = subSector.SectorId;
            _model.SubSectorId = subSector.Value;
            // The displayed sector name is looked up from the sub-sector's SectorId.
            _sectorName = Enumeration.FromValue<Sector>((int)_model.SectorId).Name;
        }
    }

    private async Task<bool> CreateEmployerSchemeAsync(int employerId)
    {
        _employerSchemeModel.EmployerId = employerId;
        // The new employer is sent as EmployerId here, while in CreateRelatedEmployerAsync the
        // EmployerId parameter is the parent and the new id becomes RelatedEmployerId.
        _employerSchemeModel.SchemeId = (int)SchemeId!;

        var response = await _authClient.PostAsJsonAsync("api/EmployerScheme/Create/V1", _employerSchemeModel);

        if (response is not null)
        {
            if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
                _editContext.NotifyValidationStateChanged();
            }

            return response.IsSuccessStatusCode;
        }

        // A null response counts as success here, while in RunValidationAndCreateItemAsync it
        // counts as failure.
        return true;
    }

    private async Task<bool> CreateRelatedEmployerAsync(int employerId)
    {
        _relatedEmployerModel.EmployerId = (int)EmployerId!;
        _relatedEmployerModel.RelatedEmployerId = employerId;

        var response = await _authClient.PostAsJsonAsync("api/RelatedEmployer/Create/V1", _relatedEmployerModel);

        if (response is not null)
        {
            if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
                _editContext.NotifyValidationStateChanged();
            }

            return response.IsSuccessStatusCode;
        }

        return true;
    }

    /// <summary>
    /// Empty input returns every sub-sector; otherwise a sub-sector matches when its code or name
    /// contains the text, ignoring case, so "man" matches a name containing "Manufacturing".
    /// </summary>
    private Task<IEnumerable<SubSector>> DefaultSearchFunction(string value)
    {
        return string.IsNullOrEmpty(value)
            ? Task.FromResult(_model.SubSectors.AsEnumerable())
            : Task.FromResult(_model.SubSectors.Where(x =>
                x.Code.ToString().Contains(value, StringComparison.InvariantCultureIgnoreCase) ||
                x.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase)));
    }
}
