/*
 * Loads one client's GDPR settings from the API into a form model, checks each edited field and
 * the whole form on submit, and posts the settings back. OnInitializedAsync attaches validation
 * handlers to an EditContext, then fetches the data. Submit runs the client-side checks first and
 * calls the server only if they pass. A 400 reply turns into form messages; otherwise a success
 * notice shows and GDPRUpdated fires.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.GDPR.Edit.Model;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.ClientServices.Web.Client.Validation.Clients.GDPR;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using static MudBlazor.Colors;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.GDPR.Edit;

[Authorize(Policy = "IsEnabled")]
public partial class EditGDPR : ComponentBase
{
    [Inject]
    private AuthClient authClient { get; set; }

    [Inject]
    private ISnackbar Snackbar { get; set; }

    #region Parameters

    [Parameter]
    public EventCallback GDPRUpdated { get; set; }
    [Parameter]
    public int ClientId { get; set; }

    #endregion

    #region "Variables"

    /// <summary>
    /// One validator instance serves both whole-form and single-field checks.
    /// </summary>
    private readonly EditGDPRValidator _validator = new();

    private ValidationMessageStore _validationErrors;
    private EditContext _editContext;
    private Model.EditGDPR.Request _model;

    #endregion

    #region "Protected & Private Methods"

    protected override async Task OnInitializedAsync()
    {
        _model = new Model.EditGDPR.Request();

        _editContext = new EditContext(_model);
        _editContext.OnValidationRequested += ValidateAll;
        _editContext.OnFieldChanged += ValidateTheCurrentField;
        _validationErrors = new ValidationMessageStore(_editContext);

        // The fetched object replaces _model, and ClientId forms the path, so ClientId 7 requests
        // api/GDPR/Edit/V1/7.
        _model = await authClient.GetFromJsonAsync<Model.EditGDPR.Request>($"api/GDPR/Edit/V1/{ClientId}");
    }

    /// <summary>
    /// The handler is async void because the event expects a void delegate, so results go into
    /// _validationErrors rather than being returned.
    /// </summary>
    private async void ValidateAll(object sender, ValidationRequestedEventArgs args)
    {

        await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);

    }
    private async void ValidateTheCurrentField(object sender, FieldChangedEventArgs args)
    {

        await FrontEndValidation.RunForProperty(_validationErrors, _validator, _model, _editContext, args.FieldIdentifier);

    }
    /// <summary>
    /// Only a 400 counts as failure here: its body becomes a new message store and the context is
    /// told to redraw messages. Every other status returns true.
    /// </summary>
    private async Task<bool> RunValidationAndCreateItem()
    {
        // Posts a copy without ContactLists, so the selectable lists are not sent back.
        var request = _model.Regenerate();

        var createResponse = await authClient.PostAsJsonAsync("api/GDPR/Edit/V1", request);
        if (createResponse.StatusCode == System.Net.HttpStatusCode.BadRequest)
        {
            _validationErrors = await createResponse.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();
            return false;
        }

        return true;
    }

    private async Task Submit()
    {
        // Validate raises OnValidationRequested, so ValidateAll runs before any server call.
        var isValid = _editContext.Validate();

        if (isValid)
        {
            isValid = await RunValidationAndCreateItem();
        }

        if (isValid)
        {
            Snackbar.Add("GDPR successfully updated.", Severity.Success);
            await GDPRUpdated.InvokeAsync();
        }
    }

    #endregion
}
