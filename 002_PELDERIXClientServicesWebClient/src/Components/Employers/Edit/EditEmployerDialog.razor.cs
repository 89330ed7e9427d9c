/*
 * Loads an employer's editable data from the API into a form model, checks it on the client and
 * posts the edited request back. OnInitializedAsync fetches the model, derives the sub-sector and
 * sector fields from the stored sub-sector id, and wires the EditContext so that whole-form and
 * per-field validation both write to one ValidationMessageStore. SubmitAsync runs client
 * validation first and makes the server post only if that passes; server errors are loaded back
 * into the same edit context. The sub-sector picker and the employer-type toggle keep the model
 * and the displayed sector name in step.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.Edit.Model;
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Library.Abstracts;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.Edit;

[Authorize(Policy = "IsEnabled")]
public partial class EditEmployerDialog : ComponentBase
{
    private const string CompaniesHouseIcon = "<rect fill=\"none\" height=\"24\" width=\"24\" x=\"0\" y=\"0\"/><path d=\"M12,2C6.48,2,2,6.48,2,12c0,5.52,4.48,10,10,10s10-4.48,10-10C22,6.48,17.52,2,12,2z M13.88,11.54l-4.96,4.96l-1.41-1.41 l4.96-4.96L10.34,8l5.65,0.01L16,13.66L13.88,11.54z\"/>";

    private readonly EditEmployerValidator _validator = new();

    [Inject] private AuthClient _authClient { get; set; }
    [Inject] private ISnackbar _snackbar { get; set; }
    [CascadingParameter] private MudDialogInstance _mudDialog { get; set; }

    private EditContext _editContext;
    private ValidationMessageStore _validationErrors;

    public int EmployerId => Employer.Id; 
    [Parameter] public ViewEmployer.Response Employer { get; set; }

    [Parameter] public EventCallback EmployerUpdatedAsync { get; set; }
    private EditEmployer.Request _model;

    private bool _isClientType;
    private string _sectorName;
    protected override async Task OnInitializedAsync()
    {
        // If this request does not succeed, nothing below runs, so _model, _editContext and the
        // message store stay unset.
        var response = await _authClient.GetAsync($"api/Employer/Edit/V1/{EmployerId}");

        if (response.IsSuccessStatusCode)
        {
            _model = await response.Content.ReadFromJsonAsync<EditEmployer.Request>();
            // With a null SubSectorId, SubSector and SectorId end up null and the sector name is
            // empty; otherwise the sector comes from the sub-sector's own Sector value.
            _model.SubSector = _model.SubSectorId != null ? Enumeration.FromValue<SubSector>(_model.SubSectorId.Value) : null;
            _sectorName = _model.SubSectorId != null ? Enumeration.FromValue<Sector>(_model.SubSector.Sector.Value).Name : "";
            _model.SectorId = _model.SubSector?.SectorId;
            // Sorted once here, so the search function returns sub-sectors in name order.
            _model.SubSectors =
                Enumeration.GetAll<SubSector>().OrderBy(x => x.Name).ToList();

            _editContext = new EditContext(_model);
            _editContext.OnValidationRequested += ValidateAllAsync;
            _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;
            _validationErrors = new ValidationMessageStore(_editContext);

            ToggleEmployerType(_model.EmployerTypeId);
        }
    }

    private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args) =>
        await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);

    private async void ValidateTheCurrentFieldAsync(object? sender, FieldChangedEventArgs args) =>
        await FrontEndValidation.RunForProperty(_validationErrors, _validator, _model, _editContext, args.FieldIdentifier);

    private async Task<bool> RunValidationAndEditItemAsync()
    {
        // The id comes from the Employer parameter, not from the loaded model, before the model is
        // regenerated into the posted request.
        _model.Id = Employer.Id;
        var updatedEmployer = _model.Regenerate();

        var response = await _authClient.PostAsJsonAsync("api/Employer/Edit/V1", updatedEmployer);

        // Only 200 OK counts as success; any other status, including other 2xx codes, is read as
        // validation errors.
        if (response.StatusCode != System.Net.HttpStatusCode.OK)
        {
            _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();
            return false;
        }

        return true;
    }

    private async Task SubmitAsync()
    {
        // Validate raises OnValidationRequested, so ValidateAllAsync runs as part of this call.
        var validationPassed = _editContext.Validate();

        if (validationPassed)
        {
            validationPassed = await RunValidationAndEditItemAsync();
        }

        if (validationPassed)
        {
            // The dialog is closed and the snackbar shown before the parent's callback is awaited.
            _mudDialog.Close();
            _snackbar.Add("Employer successfully edited!", Severity.Success);
            await EmployerUpdatedAsync.InvokeAsync();
        }
    }

    private void ToggleEmployerType(int value)
    {
        // _isClientType is true only when the value equals the CLIENT employer type's value.
        _isClientType = value == EmployerType.CLIENT.Value;
        _model.EmployerTypeId = value;
    }

    private void ToggleSelectedSubSector(SubSector subSector)
    {
        // Clearing the picker resets all three model fields and the displayed sector name
        // together.
        if (subSector is null)
        {
            _model.SubSector = null;
            _model.SectorId = null;
            _model.SubSectorId = null;
            _sectorName = "";
            return;
        }

        _model.SubSector = subSector;
        _model.SectorId = subSector.SectorId;
        _model.SubSectorId = subSector.Value;
        _sectorName = Enumeration.FromValue<Sector>(_model.SectorId.Value).Name;
    }

    private Task<IEnumerable<SubSector>> DefaultSearchFunction(string value)
    {
        // A null or empty search term returns the full name-sorted list.
        if (string.IsNullOrEmpty(value))
            return Task.FromResult(_model.SubSectors.AsEnumerable());

        // Matches on code or name, ignoring case; for example, the term "12" matches a sub-sector
        // whose code is 1234.
        return Task.FromResult(_model.SubSectors.Where(x =>
            x.Code.ToString().Contains(value, StringComparison.InvariantCultureIgnoreCase)
            || x.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase)));
    }
}
