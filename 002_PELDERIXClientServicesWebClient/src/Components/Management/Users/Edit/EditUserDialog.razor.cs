/*
 * Edits one user inside a MudBlazor dialog. On start it loads that user's edit request from the
 * API by UserId and builds an EditContext, whose whole-form and per-field validation write into
 * one shared message store. Submitting validates locally first and posts the regenerated model
 * only after that passes. A 400 reply turns the server's errors into field messages and keeps the
 * dialog open. On success the dialog closes, and the app either navigates home (when the edited
 * user is the signed-in user) or asks the parent to reload its table.
 */
using PELDERIX.ClientServices.Web.Client.Components.Management.Users.Edit.Model;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using System.Net;

namespace PELDERIX.ClientServices.Web.Client.Components.Management.Users.Edit
{
    [Authorize(Policy = "IsEnabled")]
    public partial class EditUserDialog : ComponentBase
    {
        [Inject] private AuthClient _authClient { get; set; } = null!;
        [Inject] private ISnackbar _snackbar { get; set; } = null!;
        [Inject] private ICurrentUserService _currentUser { get; set; } = null!;
        [Inject] private NavigationManager _navigationManager { get; set; } = null!;

        [Parameter] public EventCallback ReloadTable { get; set; }

        private readonly EditUserValidator _validator = new();
        /// <summary>
        /// Set of the chosen secondary role names, seeded from the loaded model; it is copied back
        /// into the model just before posting.
        /// </summary>
        private IEnumerable<string> _secondaryRoles;
        private ValidationMessageStore _validationErrors;
        private EditContext _editContext;

        [CascadingParameter] private MudDialogInstance _mudDialog { get; set; } = null!;
        [Parameter] public string UserId { get; set; }
        private EditUser.Request _model = null!;

        private string _primaryRoleDescription;
        private List<KeyValuePair<string, string>> _secondaryRoleDescriptions = null!;

        protected override async Task OnInitializedAsync()
        {
            var response = await _authClient.GetAsync($"api/User/Edit/V1/{UserId}", false);
            // On a non-success status nothing below runs, so _model, _editContext and the message
            // store stay unset.
            if (response.IsSuccessStatusCode)
            {
                var model = await response.Content.ReadFromJsonAsync<EditUser.Request>();
                _model = model;
                _secondaryRoles = new HashSet<string>(_model.SecondaryRoleNames);
                // Takes the description of the single role whose Id equals the model's RoleId;
                // more than one match makes SingleOrDefault throw.
                _primaryRoleDescription = _model.Roles.Where(x => x.Id == _model.RoleId).SingleOrDefault().Description;
                // Pairs each selected secondary role name with its description, e.g. selected
                // {"A"} out of roles A and B gives [("A", descA)]; duplicate role names would make
                // ToDictionary throw.
                _secondaryRoleDescriptions = _model.Roles.Where(x => _secondaryRoles.Contains(x.Name)).ToDictionary(x => x.Name, x => x.Description).ToList();
                _editContext = new EditContext(_model);
                // Validate() raises OnValidationRequested and each field edit raises
                // OnFieldChanged, so both paths feed the same validator and store.
                _editContext.OnValidationRequested += ValidateAllAsync;
                _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync; ;
                _validationErrors = new ValidationMessageStore(_editContext);
            }
        }

        private async void ValidateAllAsync(object sender, ValidationRequestedEventArgs args)
        {
            await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);
        }

        private async void ValidateTheCurrentFieldAsync(object sender, FieldChangedEventArgs args)
        {
            await FrontEndValidation.RunForProperty(_validationErrors, _validator, _model, _editContext, args.FieldIdentifier);
        }

        private async Task<bool> RunValidationAndCreateItemAsync()
        {
            _model.SecondaryRoleNames = _secondaryRoles.ToList();
            var model = _model.Regenerate();
            var response = await _authClient.PostAsJsonAsync<EditUser.Request>("api/User/Edit/V1", model, false);
            // Only a 400 counts as failure here; any other status returns true and lets the dialog
            // close.
            if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                // Replaces the message store with one built from the server's errors, then
                // notifies the form so they are shown.
                _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
                _editContext.NotifyValidationStateChanged();
                return false;
            }
            return true;
        }

        private async Task SubmitAsync()
        {
            var succeeded = _editContext.Validate();
            if (succeeded == true)
            {
                succeeded = await RunValidationAndCreateItemAsync();
            }
            if (succeeded == true)
            {
                _mudDialog.Close();
                // Editing your own account sends you to the root page instead of refreshing the
                // table.
                if (_currentUser.UserId == UserId)
                {
                    _navigationManager.NavigateTo("/", forceLoad: false);
                }
                else
                {
                    await ReloadTable.InvokeAsync();
                }
                _snackbar.Add("User successfully updated.", Severity.Success);
            }

        }

        private void PrimaryRoleChanged(string value)
        {
            _model.RoleId = value;
            _primaryRoleDescription = _model.Roles.Where(x => x.Id == value).SingleOrDefault().Description;
        }

        private string SecondaryRoleChanged(List<string> values)
        {
            _model.SecondaryRoleNames = values;
            // Rebuilds the shown descriptions for the new selection and returns the names joined
            // with ", ", e.g. ["A","B"] gives "A, B".
            _secondaryRoleDescriptions = _model.Roles.Where(x => values.Contains(x.Name)).ToDictionary(x => x.Name, x => x.Description).ToList();
            return string.Join(", ", values.Select(x => x));
        }
    }
}
