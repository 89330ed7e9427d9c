/*
 * Dialog that creates a conflict for one client. On init it loads a request model that includes
 * the selectable users, then hooks whole-form and per-field validation into an EditContext. On
 * submit it validates locally and posts a trimmed request. Server-side 400 errors are shown on the
 * form; otherwise the dialog closes, the parent table reloads and a success message appears.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.Conflict.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Management.Users.Model.View;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using System.Net;
using System.Net.Http.Json;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.Conflict.Create;

[Authorize(Policy = "IsEnabled")]
public partial class CreateConflictDialog
{
    private readonly CreateConflictValidator _validator = new CreateConflictValidator();
    private ValidationMessageStore _validationErrors;
    private EditContext _editContext;
    private CreateConflict.Request _model;

    [CascadingParameter]
    private MudDialogInstance _mudDialog { get; set; }

    [Inject]
    private AuthClient _authClient { get; set; }

    [Inject]
    private ISnackbar _snackbar { get; set; }

    [Parameter]
    public EventCallback ReloadTable { get; set; }

    [Parameter]
    public int ClientId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // If the response is not successful, _model and _editContext stay null.
        var response = await _authClient.GetAsync($"api/Conflict/Create/V1/{ClientId}", false);

        if (response.IsSuccessStatusCode)
        {
            _model = await response.Content.ReadFromJsonAsync<CreateConflict.Request>();
            // Sorts users by first name so the search list shows them in that order.
            _model.Users = _model.Users.OrderBy(x => x.Firstname);
            _editContext = new EditContext(_model);
            _editContext.OnValidationRequested += ValidateAllAsync;
            _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;
            // The validation handlers and the server error mapping write their messages into this
            // store.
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
        // Copies the selected user's id into UserId before posting.
        _model.UserId = _model.User.Id;
        // Regenerate keeps only UserId and ClientId, so the user list is not sent in the POST
        // body.
        var request = _model.Regenerate();
        request.ClientId = ClientId;

        var response = await _authClient.PostAsJsonAsync("api/Conflict/Create/V1", request, false);

        // A 400 response is turned into field messages and returns false, so the dialog stays
        // open.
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
        // The server call is made only after local validation passes.
        var isValid = _editContext.Validate();
        if (isValid)
            isValid = await RunValidationAndCreateItemAsync();

        if (isValid)
        {
            // Closes the dialog, reloads the parent table, then shows the success message.
            _mudDialog.Close();
            await ReloadTable.InvokeAsync();
            _snackbar.Add("Conflict successfully created.", Severity.Success);
        }
    }

    private Task<IEnumerable<ViewUser.Response>> DefaultSearchFunction(string value)
    {
        // Empty text returns the full sorted list. Otherwise a user matches when "Firstname
        // Surname" contains the text, ignoring case; for example "n sm" matches "Ann Smith".
        if (string.IsNullOrEmpty(value))
            return Task.FromResult(_model.Users);
        return Task.FromResult<IEnumerable<ViewUser.Response>>(_model.Users.Where(x => (x.Firstname + " " + x.Surname).Contains(value, StringComparison.InvariantCultureIgnoreCase)));
    }
}
