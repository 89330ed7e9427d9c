/*
 * Blazor dialog that loads an existing contract's editable fields for a client and lets the user
 * change the contract date, replace its document and mark a non-standard clause, then save.
 * OnInitializedAsync fetches the edit request model and wires an EditContext whose validation
 * events run the client-side validator; until that model exists only a loading indicator renders.
 * Choosing a file builds an upload request on the model and reads the file's bytes into it.
 * Submitting validates the form, posts the upload to obtain a document id, then posts the whole
 * model; on success it notifies the parent, closes the dialog and shows a snackbar.
 */
using System.Linq.Expressions;
using System.Net.Http.Json;
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Constants;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Validation;
using MudBlazor;
using ClientContract = PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Model;
using ClientDocument = PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Document.Model;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Edit;

[Authorize(Policy = "IsEnabled")]
public class EditContractDialog : ComponentBase
{
    /// <summary>
    /// Holds messages from both the front-end validator and the server's BadRequest response; it is
    /// created on the model's EditContext, so it stays null until the load succeeds.
    /// </summary>
    private ValidationMessageStore? _validationErrors;
    /// <summary>
    /// Null until the contract loads; BuildRenderTree renders only a loading indicator while _model
    /// is null, so the form is never built without a context.
    /// </summary>
    private EditContext? _editContext;
    /// <summary>
    /// Request fetched from the API; it is the form model, the body of the final edit post, and the
    /// holder of the nested upload request.
    /// </summary>
    private ClientContract.Edit.EditContract.Request? _model;
    /// <summary>
    /// Set only after a chosen file passes the upload validator; ReadFileAsync reads its bytes from
    /// here.
    /// </summary>
    private IBrowserFile? _fileToUpload;

    [Inject]
    private AuthClient _authClient { get; set; } = default!;

    [Inject]
    private ISnackbar _snackbar { get; set; } = default!;

    [Parameter] public EventCallback ReloadContractsTable { get; set; }
    /// <summary>
    /// Nullable callback: when the parent supplies it, it receives the contract id the server
    /// returns after a successful save.
    /// </summary>
    [Parameter] public EventCallback<int>? SetNewContract { get; set; }
    [Parameter] public ClientContract.View.ViewContract.Response Contract { get; set; } = default!;
    [Parameter] public int ClientId { get; set; }

    [CascadingParameter]
    private MudDialogInstance _mudDialog { get; set; } = default!;

    /// <summary>
    /// These two flags replace the document field and the Update button with loading indicators
    /// while a file is read and while the save runs.
    /// </summary>
    private bool _isUploading { get; set; } = false;
    private bool _isSubmitting { get; set; } = false;

    private readonly EditContractValidator _validator = new();
    private readonly ClientContracts.UploadDocumentValidator _uploadDocumentValidator = new();

    /// <summary>
    /// Shown in the read-only Document field; starts as the contract's current filename and becomes
    /// the new file's full name once a chosen file passes validation.
    /// </summary>
    public string DocumentName { get; set; } = string.Empty; 

    /// <summary>
    /// Upload validator messages shown under the upload link; cleared on every file choice, so an
    /// accepted file removes earlier errors.
    /// </summary>
    private readonly List<string> _validationMessages = new();

    protected override async Task OnInitializedAsync()
    {
        DocumentName = Contract.Filename;    

        // Both ids go in the query string; on a failed status _model stays null and the dialog
        // keeps showing the loading indicator.
        var contractResponse = await _authClient.GetAsync(
        $"api/Contract/Edit/V1?contractId={Contract.Id}&clientId={ClientId}");

        if (contractResponse.IsSuccessStatusCode)
        {
            ClientContract.Edit.EditContract.Request response =
            await contractResponse.Content.ReadFromJsonAsync<ClientContract.Edit.EditContract.Request>();

            _model = response;
            // A contract with no stored date defaults to the current time, so the date picker and
            // the NotEmpty rule start with a value.
            _model.DateOfContract ??= DateTime.Now;

            _editContext = new EditContext(_model);
            // A form-wide validation request (from Validate() in SubmitAsync) runs every rule,
            // while each field edit revalidates only that field.
            _editContext.OnValidationRequested += ValidateAllAsync;
            _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;
            _validationErrors = new ValidationMessageStore(_editContext);
        }   
    }

    /// <summary>
    /// The void return is required by the EditContext event handler signature.
    /// </summary>
    private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run(_validationErrors, _validator, _model!, _editContext);
    }

    private async void ValidateTheCurrentFieldAsync(object? sender, FieldChangedEventArgs args)
    {
        await FrontEndValidation.RunForProperty(_validationErrors, _validator, _model!, _editContext, args.FieldIdentifier);
    }   

    /// <summary>
    /// Two-step save: posts the upload request to obtain a document id, then posts the edit model
    /// carrying that id. Returns false only when the edit post comes back as BadRequest, after
    /// copying its errors into the form.
    /// </summary>
    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        _isSubmitting = true;
        StateHasChanged();

        var httpResponse = await _authClient.PostAsJsonAsync(
        $"api/Document/Upload/V1",
        _model.UploadDocumentRequest);

        // Any status other than BadRequest is read as the new document id in plain text, e.g. a
        // body of 42 sets DocumentId to 42; on BadRequest the model keeps the id it was loaded
        // with.
        if (httpResponse.StatusCode != System.Net.HttpStatusCode.BadRequest)
        {
            var documentId = await httpResponse.Content.ReadAsStringAsync();
            _model.DocumentId = int.Parse(documentId);
        }

        var httpResponse2 = await _authClient.PostAsJsonAsync(
        $"api/Contract/Edit/V1",
        _model);

        // Server-side validation failures are mapped onto the model's fields and the form is told
        // to redisplay its messages; the dialog stays open.
        if (httpResponse2.StatusCode == System.Net.HttpStatusCode.BadRequest)
        {
            _validationErrors = await httpResponse2.GetValidationErrorsAsync(_editContext, _model);

            _editContext.NotifyValidationStateChanged();

            _isSubmitting = false;

            return false;
        }
        else
        {
            // The response body is read as the saved contract's id only when the parent supplied
            // the callback.
            if (SetNewContract.HasValue)
            {
                var contractId = await httpResponse2.Content.ReadAsStringAsync();
                await SetNewContract.Value.InvokeAsync(int.Parse(contractId));
            }
        }

        _isSubmitting = false;
        StateHasChanged();

        return true;
    }

    /// <summary>
    /// Handles both the form's OnSubmit and the Update button. ClientId is copied onto the model
    /// first because the validator rejects 0 and the edit post sends it.
    /// </summary>
    private async Task SubmitAsync()
    {
        _model.ClientId = ClientId;

        // Raises OnValidationRequested and therefore ValidateAllAsync; the server is contacted
        // only when this check reports no messages.
        var validated = _editContext!.Validate();
        if (validated)
        {
            validated = await RunValidationAndCreateItemAsync();
        }

        // After a successful save the parent table is reloaded before the dialog closes.
        if (validated)
        {
            await ReloadContractsTable.InvokeAsync();
            _mudDialog.Close();
            _snackbar.Add($"Contract successfully updated.", Severity.Success);
        }
    }

    /// <summary>
    /// The buffer is sized from the file's reported size; ReadExactlyAsync fills all of it or
    /// throws if the stream ends early. The number passed to OpenReadStream is the stream's maximum
    /// allowed size, and a larger file makes the read fail.
    /// </summary>
    private async Task ReadFileAsync()
    {
        byte[] fileBytes = new byte[_fileToUpload!.Size];
        await _fileToUpload.OpenReadStream(52428800).ReadExactlyAsync(fileBytes);
        _model.UploadDocumentRequest.FileContent = fileBytes;
    }

    /// <summary>
    /// Runs when a file is chosen. The upload request is built from metadata first, e.g.
    /// report.final.pdf gives Name "report.final" and Extension ".pdf", so the validator can check
    /// it before any bytes are read.
    /// </summary>
    private async Task UploadFileAsync(IBrowserFile file)
    {
        _isUploading = true;
        StateHasChanged();
        string name = Path.GetFileNameWithoutExtension(file.Name);
        string ext = Path.GetExtension(file.Name);

        // Replaces any earlier upload request, including one that already held file content.
        _model.UploadDocumentRequest = new ClientDocument.Upload.UploadDocument.Request()
            {
                Name = name,
                Extension = ext,
                MIME = file.ContentType,
                FileSize = file.Size,
                ClientId = ClientId,
            };

        var result = _uploadDocumentValidator.Validate(_model.UploadDocumentRequest);

        // Only a valid file is kept, shown and read; otherwise DocumentName and _fileToUpload keep
        // their previous values.
        if (result.IsValid)
        {
            _fileToUpload = file;
            DocumentName = file.Name;
            await ReadFileAsync();
        }

        _validationMessages.Clear();

        foreach (var failure in result.Errors)
        {
            _validationMessages.Add(failure.ErrorMessage);
        }

        _isUploading = false;
        StateHasChanged();
    }

    /// <summary>
    /// Hand-written render tree. Each sequence number is fixed to its source position so Blazor's
    /// diffing can match frames across renders; the loading indicator uses 102, outside the range
    /// the form's numbers use.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_model == null)
        {
            builder.OpenComponent<Loading>(102);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<MudGrid>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(gridBuilder =>
        {
            gridBuilder.OpenComponent<MudItem>(2);
            gridBuilder.AddComponentParameter(3, "xs", 12);
            gridBuilder.AddComponentParameter(4, "sm", 12);
            gridBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<EditForm>(6);
                itemBuilder.AddComponentParameter(7, "EditContext", _editContext);
                itemBuilder.AddComponentParameter(8, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
                // The EditContext argument is not used; the form body is built from the
                // component's own fields.
                itemBuilder.AddAttribute(9, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
                itemBuilder.CloseComponent();
            }));
            gridBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // The button grid sits outside the EditForm, so the Update button calls SubmitAsync
        // directly instead of submitting the form.
        builder.OpenComponent<MudGrid>(89);
        builder.AddAttribute(90, "ChildContent", (RenderFragment)(gridBuilder =>
        {
            gridBuilder.OpenComponent<MudItem>(91);
            gridBuilder.AddComponentParameter(92, "xs", 12);
            gridBuilder.AddComponentParameter(93, "sm", 12);
            gridBuilder.AddAttribute(94, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                // While a save runs, the button is replaced by a loading indicator, so a second
                // click cannot start another save.
                if (_isSubmitting)
                {
                    itemBuilder.OpenComponent<Loading>(95);
                    itemBuilder.AddComponentParameter(96, "LoadingText", "Editing Contract...");
                    itemBuilder.CloseComponent();
                    return;
                }

                itemBuilder.OpenComponent<FAButton>(97);
                itemBuilder.AddComponentParameter(98, "Color", Color.Success);
                itemBuilder.AddComponentParameter(99, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitAsync));
                itemBuilder.AddAttribute(100, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(101, "Update");
                }));
                itemBuilder.CloseComponent();
            }));
            gridBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildFormContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FADatePicker>(10);
        builder.AddComponentParameter(11, "PickerVariant", PickerVariant.Dialog);
        builder.AddComponentParameter(12, "StyleVariant", FAVariant.Primary);
        // For ties the picker to DateOfContract so the EditContext's messages for that field
        // appear under it.
        builder.AddComponentParameter(13, "For", (Expression<Func<DateTime?>>)(() => _model!.DateOfContract));
        builder.AddComponentParameter(14, "Label", "Date of contract");
        builder.AddComponentParameter(15, "Date", _model!.DateOfContract);
        builder.AddComponentParameter(16, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => _model!.DateOfContract = value));
        builder.CloseComponent();

        builder.OpenComponent<MudGrid>(18);
        builder.AddComponentParameter(19, "Class", "mb-4");
        builder.AddAttribute(20, "ChildContent", (RenderFragment)BuildDocumentContent);
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(60);
        builder.AddComponentParameter(61, "xs", 12);
        builder.AddAttribute(62, "ChildContent", (RenderFragment)BuildNonStandardContractContent);
        builder.CloseComponent();

        // The details field exists only while the checkbox is ticked, matching the validator's
        // When block that requires details only in that case.
        if (_model.NonStandardContract)
        {
            builder.OpenComponent<MudItem>(78);
            builder.AddComponentParameter(79, "xs", 12);
            builder.AddAttribute(80, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<FATextField<string>>(81);
                itemBuilder.AddComponentParameter(82, "StyleVariant", FAVariant.Primary);
                itemBuilder.AddComponentParameter(83, "For", (Expression<Func<string>>)(() => _model!.NonStandardContractDetails));
                itemBuilder.AddComponentParameter(84, "Placeholder", "Details of non-standard contract:");
                itemBuilder.AddComponentParameter(85, "Label", "Details");
                itemBuilder.AddComponentParameter(86, "Value", _model!.NonStandardContractDetails);
                itemBuilder.AddComponentParameter(87, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model!.NonStandardContractDetails = value));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    private void BuildDocumentContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(21);
        builder.AddComponentParameter(22, "xs", 12);
        builder.AddComponentParameter(23, "md", 8);
        builder.AddComponentParameter(24, "Class", "pb-0");
        builder.AddAttribute(25, "ChildContent", (RenderFragment)(itemBuilder =>
        {
            // The document field is hidden while a chosen file is being read.
            if (_isUploading)
            {
                itemBuilder.OpenComponent<Loading>(26);
                itemBuilder.AddComponentParameter(27, "LoadingText", "Uploading file...");
                itemBuilder.CloseComponent();
                return;
            }

            itemBuilder.OpenComponent<FATextField<string>>(28);
            itemBuilder.AddComponentParameter(29, "StyleVariant", FAVariant.Primary);
            itemBuilder.AddComponentParameter(30, "For", (Expression<Func<string>>)(() => DocumentName));
            itemBuilder.AddComponentParameter(31, "ReadOnly", true);
            itemBuilder.AddComponentParameter(32, "Label", "Document");
            itemBuilder.AddComponentParameter(33, "Value", DocumentName);
            itemBuilder.AddComponentParameter(34, "ValueChanged", EventCallback.Factory.Create<string>(this, value => DocumentName = value));
            itemBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(36);
        builder.AddComponentParameter(37, "xs", 12);
        builder.AddComponentParameter(38, "md", 4);
        builder.AddComponentParameter(39, "Class", "pb-0");
        builder.AddAttribute(40, "ChildContent", (RenderFragment)(itemBuilder =>
        {
            itemBuilder.OpenComponent<FAFileUpload>(41);
            itemBuilder.AddComponentParameter(42, "Colour", Color.Primary);
            // Each chosen file goes to UploadFileAsync, which validates it and reads it into the
            // model.
            itemBuilder.AddComponentParameter(43, "FilesChangedEventCallback", EventCallback.Factory.Create<IBrowserFile>(this, UploadFileAsync));
            itemBuilder.AddComponentParameter(44, "IsInForm", true);
            itemBuilder.AddComponentParameter(45, "LinkText", "Upload document");
            itemBuilder.CloseComponent();

            itemBuilder.OpenComponent<MudText>(47);
            itemBuilder.AddComponentParameter(48, "Class", "mud-input-helper-text mud-input-error");
            itemBuilder.AddComponentParameter(49, "Color", Color.Error);
            itemBuilder.AddAttribute(50, "ChildContent", (RenderFragment)(textBuilder =>
            {
                // Every message is appended at the same sequence number inside a single text
                // element, one after another.
                foreach (var message in _validationMessages)
                {
                    textBuilder.AddContent(51, message);
                }
            }));
            itemBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(53);
        builder.AddComponentParameter(54, "xs", 12);
        builder.AddComponentParameter(55, "Class", "pt-0");
        builder.AddAttribute(56, "ChildContent", (RenderFragment)(itemBuilder =>
        {
            // Shows the DocumentId error, e.g. the validator's prompt to upload a document when
            // the id is 0, in a full-width row below the document field and upload link.
            itemBuilder.OpenComponent<ValidationMessage<int>>(57);
            itemBuilder.AddComponentParameter(58, "For", (Expression<Func<int>>)(() => _model!.DocumentId));
            itemBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildNonStandardContractContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(63);
        builder.AddComponentParameter(64, "Class", "form-label");
        builder.AddComponentParameter(65, "Typo", Typo.h6);
        builder.AddAttribute(66, "ChildContent", (RenderFragment)(textBuilder =>
        {
            textBuilder.AddContent(67, "Non-standard contract clause:");
        }));
        builder.CloseComponent();

        builder.OpenComponent<FACheckBox<bool>>(69);
        builder.AddComponentParameter(70, "For", (Expression<Func<bool>>)(() => _model!.NonStandardContract));
        builder.AddComponentParameter(71, "Value", _model!.NonStandardContract);
        builder.AddComponentParameter(72, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model!.NonStandardContract = value));
        builder.AddAttribute(73, "ChildContent", (RenderFragment)(checkBoxBuilder =>
        {
            checkBoxBuilder.OpenComponent<MudText>(74);
            checkBoxBuilder.AddComponentParameter(75, "Typo", Typo.body1);
            checkBoxBuilder.AddAttribute(76, "ChildContent", (RenderFragment)(textBuilder =>
            {
                // The label mirrors the checkbox, reading "Yes" when NonStandardContract is true
                // and "No" otherwise.
                textBuilder.AddContent(77, _model!.NonStandardContract ? "Yes" : "No");
            }));
            checkBoxBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
