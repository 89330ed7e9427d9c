using PELDERIX.ClientServices.Web.Client.Components.Schemes.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.View.Model.ViewAll;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.Trustees.Create.Model;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.ClientServices.Web.Client.Validation.Schemes.Trustee;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using System.Net;

namespace PELDERIX.ClientServices.Web.Client.Components.Contacts.Schemes;

/// <summary>
/// Dialog for adding a scheme to a contact.
/// <para/>
/// Requirements: loads the schemes, the schemes which the contact is already added to should not be available in this dialog.
/// </summary>
[Authorize(Policy = "IsEnabled")]
public partial class AddContactSchemeDialog
{
    [CascadingParameter]
    private MudDialogInstance _mudDialog { get; set; } = default!;

    [Inject]
    private AuthClient _authClient { get; set; } = default!;

    [Inject]
    private ISnackbar _snackbar { get; set; } = default!;

    [Parameter]
    public EventCallback ReloadTable { get; set; }

    [Parameter]
    public int ContactId { get; set; }

    /// <summary>
    /// SchemeIds has no default list, so the parent must always pass it. Any() on a null sequence
    /// throws ArgumentNullException.
    /// </summary>
    [Parameter]
    public IEnumerable<int> SchemeIds { get; set; } = default!;

    /// <summary>
    /// Set up the edit context and field errors for field level validation
    /// </summary>
    /// <returns></returns>
    protected override Task OnInitializedAsync()
    {
        // The EditContext wraps _model, while validation and the POST use _modelToSend.
        _editContext = new(_model);
        _editContext.OnValidationRequested += ValidateAllAsync;
        _validationErrors = new(_editContext);

        return Task.CompletedTask;
    }

    private async Task<TableData<ViewScheme.Response>> ServerReloadAsync(TableState state)
    {
        _showTableLoading = true;
        var endpoint = $"api/Scheme/ViewAll/V1/?page={state.Page}&pageSize={state.PageSize}&sortDirection={state.SortDirection}&sortLabel={state.SortLabel}";

        if (!String.IsNullOrEmpty(_searchTerm))
        {
            endpoint += $"&searchFilter={Uri.EscapeDataString(_searchTerm)}";
        }

        var response = await _authClient.GetFromJsonAsync<ViewAllSchemes.Response>(endpoint, false);
        if (response is not null)
        {
            if (SchemeIds.Any())
            {
                // Schemes the contact already has are removed after paging. A page can therefore
                // hold fewer rows than PageSize, while TotalItems still counts them.
                response.Schemes = response.Schemes
                    .Where(x => !SchemeIds.Any(y => y == x.Id));
            }

            _showTableLoading = false;
            return new TableData<ViewScheme.Response>() { TotalItems = response.TotalCount, Items = response.Schemes };
        }

        _showTableLoading = false;
        return new TableData<ViewScheme.Response>() { TotalItems = 0, Items = [] };
    }

    private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
    {
        // Adding a contact to a scheme is sent as a trustee create, so the trustee validator and
        // request type are used here.
        await FrontEndValidation.Run<CreateTrustee.Request>(_validationErrors!, _validator, _modelToSend, _editContext);
    }

    private async Task OnSearchAsync(string value)
    {
        _searchTerm = value;
        await ReloadCreateTable();
    }

    /// <summary>
    /// Calls front end validation on field level validation and if its successful calls the relevant endpoints with the data
    /// </summary>
    /// <returns></returns>
    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        // Backend call error handling
        var response = await _authClient.PostAsJsonAsync($"api/Trustee/Create/V1", _modelToSend, false);

        // if the call returns a 400 badrequest, then apply the error messages to the relevant fields on the view
        if (response.StatusCode is HttpStatusCode.BadRequest) // 400
        {
            _validationErrors = await response.GetValidationErrorsAsync(_editContext!, _model!);

            _editContext!.NotifyValidationStateChanged();
            return false;
        }

        return true;
    }

    private async Task SubmitAsync(int schemeId)
    {
        // Set before Validate() so the validator sees both ids.
        _modelToSend.ContactId = ContactId;
        _modelToSend.SchemeId = schemeId;

        var isValid = _editContext!.Validate();

        if (isValid)
        {
            isValid = await RunValidationAndCreateItemAsync();
        }

        if (isValid)
        {
            // Close the Dialog component
            _mudDialog.Close();

            // Show feedback that the scheme has been added 
            _snackbar.Add("Scheme successfully added.", Severity.Success, null, "");

            // reload the table
            await ReloadTable!.InvokeAsync();

            // call state has changed
            StateHasChanged();
        }

        // The scheme list reloads after every submit, successful or not.
        await ReloadCreateTable();
    }

    // always create a new  validator for a new component.
    ///<note>It is important that new instances of the validator, model, and modelToSend are made for each instance of the .razor component.</note>
    private readonly CreateTrusteeValidator _validator = new();
    private readonly ViewAllSchemes.Response _model = new();
    private readonly CreateTrustee.Request _modelToSend = new();
    private string _searchTerm = "";
    private bool _showTableLoading = true;
    private FAServerTable<ViewScheme.Response> _table = default!;
    private readonly int? _page;
    private ValidationMessageStore? _validationErrors;
    /// <summary>
    /// Assigned in OnInitializedAsync; it must not be used before that runs.
    /// </summary>
    private EditContext _editContext = default!;

    /// <summary>
    /// Triggers the reload of the table with state information (what the search term, page and sorting are)
    /// </summary>
    /// <returns></returns>
    public Task ReloadCreateTable()
    {
        _table.Reload();
        return Task.CompletedTask;
    }
}
