/*
 * Shows a dialog form for a new scheme and, once it is saved, links that scheme to the current
 * client. FluentValidation rules run through the edit context, on the whole form at submit and on
 * each field as it changes. Submit first posts the scheme, reads the new scheme id from the
 * response body, and only then posts the client-scheme link that needs that id. A 400 from either
 * post is turned into messages on the same form and stops the flow. On full success the dialog
 * closes, the parent table reloads and a snackbar confirms.
 */
using System.Net;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.Create.Model;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Services;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Abstracts;
using PELDERIX.Library.Validation;
using FluentValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;

using Microsoft.AspNetCore.Authorization;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes.Create;

[Authorize(Policy = "IsEnabled")]
public partial class CreateNewClientScheme
{
    [Inject]
    private AuthClient authClient { get; set; }

    [Inject]
    private ISnackbar Snackbar { get; set; }
    [Parameter] public EventCallback ReloadTable { get; set; }
    [Parameter] public int ClientId { get; set; }

    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; }

    private ValidationMessageStore _validationErrors;
    private EditContext            _editContext;

    private readonly CreateSchemeValidator _validator = new();
    
    private CreateScheme.Request _model;
    private int SchemeId; 
   
    protected override Task OnInitializedAsync()
    {
        // The model starts with a preset SchemeTypeId before the edit context wraps it.
        _model =new()
        {
            SchemeTypeId =1,
        };
    _editContext           =  new(_model);
    // Validate() on the edit context raises OnValidationRequested and runs the whole rule set,
    // while each field edit checks only that field.
    _editContext.OnValidationRequested += ValidateAll;
    _editContext.OnFieldChanged        += ValidateTheCurrentField;
  
    // The message store is bound to the edit context, so messages added here appear against the
    // form fields.
    _validationErrors = new(_editContext);
    return Task.CompletedTask;
    }

    private async void ValidateAll(object sender, ValidationRequestedEventArgs args) =>
        await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);

    private async void ValidateTheCurrentField(object sender, FieldChangedEventArgs args) =>
        await FrontEndValidation.RunForProperty(_validationErrors, _validator, _model, _editContext, args.FieldIdentifier);

    
    private async Task<bool> RunValidationAndCreateScheme()
    {
        CreateScheme.Request request = _model.Regenerate();

        HttpResponseMessage httpResponseMessage = await authClient.PostAsJsonAsync("api/Scheme/Create/V1", request);

        if (httpResponseMessage is not null)
        {
            // A 400 is read as server-side validation errors, which are mapped onto the form
            // fields and re-rendered; returning false keeps Submit from making the link call.
            if(httpResponseMessage.StatusCode == HttpStatusCode.BadRequest)
            {
                _validationErrors = await httpResponseMessage.GetValidationErrorsAsync(_editContext, _model);
                _editContext.NotifyValidationStateChanged();

            return false;
            }
            else
            {
                // Any other status is taken as success, and the body is parsed as the new scheme
                // id, so a body of "42" sets SchemeId to 42 for the link request.
                SchemeId = int.Parse(await httpResponseMessage.Content.ReadAsStringAsync());
             return true;
            }
            
           
        }
        return false;
    }

    private async Task<bool> RunValidationAndCreateClientScheme()
    {
        // ClientId comes from the parent component, and SchemeId comes from the scheme post that
        // ran just before.
        CreateClientScheme.Request    request = new()
        {
            ClientId    = ClientId,
            SchemeId  =    SchemeId,

        };

        HttpResponseMessage httpResponseMessage = await authClient.PostAsJsonAsync("api/ClientScheme/Create/V1", request);

        //Check the response for bad request
        if (httpResponseMessage.StatusCode == HttpStatusCode.BadRequest)
        {
            // Errors are mapped against the scheme form's model, so they appear on the same form
            // the user filled in.
            _validationErrors = await httpResponseMessage.GetValidationErrorsAsync(_editContext, _model);
            _editContext.NotifyValidationStateChanged();
            return false;
        }
        return true;
    }

  

       
    // The private method to handle the submission of the form
    private async Task Submit()
    {
        
        bool isValid = _editContext.Validate();
        
       
        // Each step runs only if the one before it passed, so no scheme is posted while the form
        // is invalid and no link is posted unless the scheme was created.
        if (isValid) { isValid = await RunValidationAndCreateScheme(); }
        //If the scheme is valid then create the ClientScheme
        if (isValid)
        {
            if(await RunValidationAndCreateClientScheme())
            { 
                // The dialog is closed before the parent is asked to reload its table.
                MudDialog.Close();
                await ReloadTable.InvokeAsync();
                Snackbar.Add($"Client Scheme successfully created and added!", MudBlazor.Severity.Success);
            }
          
        }

    }

  
  
}
