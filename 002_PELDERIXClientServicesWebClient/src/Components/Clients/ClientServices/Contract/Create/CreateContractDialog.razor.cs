/*
 * Renders a dialog form that creates a contract for one client, with a contract date, an attached
 * document and an optional non-standard clause. On initialization the request model is seeded and
 * bound to an EditContext whose validation events run the FluentValidation rules. Picking a file
 * validates its metadata and reads its bytes into the model. Submitting validates the whole form,
 * posts the document to the upload endpoint, stores the returned id on the model, then posts the
 * contract, and a BadRequest maps server errors back onto the form. On success the parent gets the
 * new contract id and reloads its table, and the dialog closes.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientContracts;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Model.Create;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Document.Model.Upload;
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Validation;
using FluentValidation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Linq.Expressions;
using System.Net;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Create
{
    [Authorize(Policy = "IsEnabled")]
    public class CreateContractDialog : ComponentBase
    {
        #region Fields and Properties

        /// <summary>
        /// Holds form messages tied to _editContext; it is created in OnInitializedAsync and
        /// replaced by the server-side errors after a BadRequest from the create call.
        /// </summary>
        private ValidationMessageStore? _validationErrors;
        [Inject] private AuthClient? _authClient { get; set; }
        /// <summary>
        /// Tracks edits to _model and raises the validation events wired in OnInitializedAsync; it
        /// is null until initialization has run.
        /// </summary>
        private EditContext? _editContext;

        [Inject]
        private ISnackbar? _snackbar { get; set; }

        [Parameter]
        public EventCallback ReloadContractsTable { get; set; }

        /// <summary>
        /// Receives the id of the newly created contract, parsed from the create response body.
        /// </summary>
        [Parameter]
        public EventCallback<int> SetNewContract { get; set; }
        [Parameter]
        public int ClientId { get; set; } 

        private CreateContractValidator _validator = new();

        /// <summary>
        /// One request object serves the whole dialog: the form fields bind to it, the upload
        /// sub-request lives on it, and this same instance is posted to the create endpoint.
        /// </summary>
        private readonly CreateContract.Request _model = new();
        [CascadingParameter]
        MudDialogInstance? _mudDialog { get; set; }

        #region File Upload

        /// <summary>
        /// The last file that passed the upload validator; ReadFileAsync reads its bytes.
        /// </summary>
        private IBrowserFile? _fileToUpload;

        /// <summary>
        /// These flags swap the upload field and the Create button for loading indicators while
        /// work is in progress.
        /// </summary>
        private bool _isUploading { get; set; }
        private bool _isSubmitting { get; set; }

        private readonly UploadDocumentValidator _uploadDocumentValidator = new();

        /// <summary>
        /// Shown in the read-only Document field and set only when a picked file passes validation.
        /// </summary>
        public string? DocumentName { get; set; }

        /// <summary>
        /// Upload validator messages from the latest file pick, listed under the upload button.
        /// </summary>
        private readonly List<string> _validationMessages = [];
        #endregion

        #endregion

        /// <summary>
        /// ClientId and the current date are set before the EditContext is built, so the form opens
        /// with them. The handlers are attached once here, so every later field edit and every
        /// Validate call goes through the validator.
        /// </summary>
        protected override Task OnInitializedAsync()
        {
            _model.ClientId = ClientId;
            _model.DateOfContract = DateTime.Now;
            _editContext = new EditContext(_model);
            _editContext.OnValidationRequested += ValidateAllAsync;
            _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;

            // The store must be built on the same EditContext so that its messages appear in this
            // form.
            _validationErrors = new ValidationMessageStore(_editContext);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Handles EditContext.Validate(), which SubmitAsync calls, by passing the store,
        /// validator, model and context to FrontEndValidation.Run for the whole model.
        /// </summary>
        private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
        {
            await FrontEndValidation.Run<Model.Create.CreateContract.Request>(_validationErrors, _validator, _model, _editContext);
        }

        /// <summary>
        /// Runs on every field change and passes only the changed field's identifier, so validation
        /// is limited to that field.
        /// </summary>
        private async void ValidateTheCurrentFieldAsync(object? sender, FieldChangedEventArgs args)
        {
            await FrontEndValidation.RunForProperty<Model.Create.CreateContract.Request>(_validationErrors, _validator, _model, _editContext, args.FieldIdentifier);
        }

        /// <summary>
        /// Posts the upload, then the contract, and returns false only when the create call answers
        /// BadRequest.
        /// </summary>
        private async Task<bool> RunValidationAndCreateItemAsync()
        {
            // The spinner is rendered before the first await, so the Create button is not shown
            // while the requests run.
            _isSubmitting = true;
            StateHasChanged();

            // The document goes first because the create request carries the DocumentId that this
            // call returns.
            var uploadResponse = await _authClient!.PostAsJsonAsync("api/Document/Upload/V1", _model.UploadDocumentRequest);

            // Any status other than BadRequest is taken as success and the body is parsed as the
            // document id; for example, a body of "42" sets DocumentId to 42, while a non-numeric
            // body makes int.Parse throw.
            if (uploadResponse.StatusCode != HttpStatusCode.BadRequest)
            {
                _model.DocumentId = int.Parse(await uploadResponse.Content.ReadAsStringAsync());
            }

            // Posts the model with the DocumentId set above.
            var response = await _authClient!.PostAsJsonAsync("api/Contract/Create/V1", _model);

            // Server validation errors are read from the response and mapped onto _model's fields,
            // and NotifyValidationStateChanged makes the form redraw them.
            if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                _validationErrors = await response.GetValidationErrorsAsync(_editContext!, _model);
                _editContext!.NotifyValidationStateChanged();
                _isSubmitting = false;
                return false;
            }

            // The parent receives the new contract id before the spinner is cleared.
            await SetNewContract.InvokeAsync(int.Parse(await response.Content.ReadAsStringAsync()));
            _isSubmitting = false;
            StateHasChanged();

            return true;
        }

        /// <summary>
        /// Both the form's OnSubmit and the Create button's OnClick call this method. Validate()
        /// fires ValidateAllAsync, and the HTTP calls run only when it reports no messages. The
        /// table reload, the dialog close and the success snackbar happen only when both steps
        /// succeed; otherwise the dialog stays open and shows its messages.
        /// </summary>
        private async Task SubmitAsync()
        {
            var isSuccess = _editContext!.Validate();

            if (isSuccess)
            {
                isSuccess = await RunValidationAndCreateItemAsync();
            }

            if (isSuccess)
            {
                await ReloadContractsTable.InvokeAsync();
                _mudDialog!.Close();
                _snackbar!.Add("Contract successfully created.", MudBlazor.Severity.Success);
            }

            StateHasChanged();
        }

        #region File 

        /// <summary>
        /// Fills a buffer of the size the browser reports by looping, because a single ReadAsync
        /// may return fewer bytes than requested. A read of 0 stops the loop early and leaves the
        /// rest of the buffer at zero. The argument to OpenReadStream is the largest size allowed,
        /// and reading a larger file fails.
        /// </summary>
        private async Task ReadFileAsync()
        {
            var buffers = new byte[_fileToUpload!.Size];
            await using var stream = _fileToUpload!.OpenReadStream(52428800);

            var totalRead = 0;
            while (totalRead < buffers.Length)
            {
                // AsMemory(totalRead) writes each chunk after the bytes already read; for example,
                // with a size of 1000 and a first read of 600, the next read fills from index 600.
                var read = await stream.ReadAsync(buffers.AsMemory(totalRead));
                if (read == 0)
                {
                    break;
                }
                totalRead += read;
            }

            _model.UploadDocumentRequest.FileContent = buffers;
        }

        /// <summary>
        /// The file picker calls this method. It builds a new upload request from the file's name,
        /// extension, content type and size and validates it. Only for a valid file does it
        /// remember the file, show its name and read its bytes. The request is assigned before
        /// validation, so a rejected file still replaces it on the model.
        /// </summary>
        private async Task UploadFileAsync(IBrowserFile file)
        {
            _isUploading = true;
            StateHasChanged();

            // For example, "lease.final.pdf" gives the name "lease.final" and the extension
            // ".pdf", with the leading dot.
            var fileName = Path.GetFileNameWithoutExtension(file.Name);
            var ext = Path.GetExtension(file.Name);

            _model.UploadDocumentRequest = new UploadDocument.Request
            {
                Name = fileName,
                Extension = ext,
                MIME = file.ContentType,
                FileSize = file.Size,
                ClientId = ClientId
            };
            
            var result = _uploadDocumentValidator.Validate(_model.UploadDocumentRequest);

            if (result.IsValid)
            {
                _fileToUpload = file;
                DocumentName = file.Name;
                await ReadFileAsync();
            }

            // The messages are replaced rather than appended, so a valid pick clears earlier
            // errors.
            _validationMessages.Clear();

            foreach (var failure in result.Errors)
            {
                _validationMessages.Add(failure.ErrorMessage);
            }

            _isUploading = false;
            StateHasChanged();
        }

        #endregion

        #region Layout

        /// <summary>
        /// Builds one grid holding the EditForm, then a second grid holding the Create button or,
        /// while submitting, a loading indicator. Sequence numbers are fixed per call site and stay
        /// unique across the helper methods (0–9 here, 10–87 in the form helpers, 88–102 here), so
        /// Blazor's diff can match elements between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_model != null)
            {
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
                        // The context argument is ignored; BuildFormContent reads the component's
                        // own model.
                        itemBuilder.AddAttribute(9, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => BuildFormContent(formBuilder)));
                        itemBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                builder.AddMarkupContent(88, "\r\n    ");
                builder.OpenComponent<MudGrid>(89);
                builder.AddAttribute(90, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    gridBuilder.OpenComponent<MudItem>(91);
                    gridBuilder.AddComponentParameter(92, "xs", 12);
                    gridBuilder.AddComponentParameter(93, "sm", 12);
                    gridBuilder.AddAttribute(94, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        // While a submit is running, the spinner replaces the button, so the
                        // button is not rendered during the requests.
                        if (_isSubmitting)
                        {
                            itemBuilder.OpenComponent<Loading>(95);
                            itemBuilder.AddComponentParameter(96, "LoadingText", "Creating Contract...");
                            itemBuilder.CloseComponent();
                            return;
                        }

                        itemBuilder.OpenComponent<FAButton>(97);
                        itemBuilder.AddComponentParameter(98, "Color", Color.Success);
                        // The button calls SubmitAsync directly and goes through the same
                        // validation path as a form submit.
                        itemBuilder.AddComponentParameter(99, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitAsync));
                        itemBuilder.AddAttribute(100, "ChildContent", (RenderFragment)(buttonBuilder =>
                        {
                            buttonBuilder.AddContent(101, "Create");
                        }));
                        itemBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<Loading>(102);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Emits the date picker, the document upload grid, the non-standard checkbox and, when
        /// that box is ticked, the details field. Each input gets a For expression so that its
        /// messages come from the EditContext, and a change callback that writes back into _model.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder formBuilder)
        {
            formBuilder.OpenComponent<FADatePicker>(10);
            formBuilder.AddComponentParameter(11, "PickerVariant", PickerVariant.Dialog);
            formBuilder.AddComponentParameter(12, "StyleVariant", FAVariant.Primary);
            formBuilder.AddComponentParameter(13, "For", (Expression<Func<DateTime?>>)(() => _model.DateOfContract));
            formBuilder.AddComponentParameter(14, "Label", "Date of contract");
            formBuilder.AddComponentParameter(15, "Date", _model.DateOfContract);
            formBuilder.AddComponentParameter(16, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => { _model.DateOfContract = value; }));
            formBuilder.CloseComponent();
            formBuilder.AddMarkupContent(17, "\r\n                \r\n                ");

            formBuilder.OpenComponent<MudGrid>(18);
            formBuilder.AddComponentParameter(19, "Class", "mb-4");
            formBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(uploadGridBuilder => BuildDocumentUpload(uploadGridBuilder)));
            formBuilder.CloseComponent();
            formBuilder.AddMarkupContent(59, "\r\n\r\n                ");

            formBuilder.OpenComponent<MudItem>(60);
            formBuilder.AddComponentParameter(61, "xs", 12);
            formBuilder.AddAttribute(62, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<MudText>(63);
                itemBuilder.AddComponentParameter(64, "Class", "form-label");
                itemBuilder.AddComponentParameter(65, "Typo", Typo.h6);
                itemBuilder.AddAttribute(66, "ChildContent", (RenderFragment)(textBuilder =>
                {
                    textBuilder.AddContent(67, "Non-standard contract clause:");
                }));
                itemBuilder.CloseComponent();
                itemBuilder.AddMarkupContent(68, "\r\n                    ");

                itemBuilder.OpenComponent<FACheckBox<bool>>(69);
                itemBuilder.AddComponentParameter(70, "For", (Expression<Func<bool>>)(() => _model.NonStandardContract));
                itemBuilder.AddComponentParameter(71, "Value", _model.NonStandardContract);
                itemBuilder.AddComponentParameter(72, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { _model.NonStandardContract = value; }));
                itemBuilder.AddAttribute(73, "ChildContent", (RenderFragment)(checkBoxBuilder =>
                {
                    checkBoxBuilder.OpenComponent<MudText>(74);
                    checkBoxBuilder.AddComponentParameter(75, "Typo", Typo.body1);
                    checkBoxBuilder.AddAttribute(76, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        // The label follows the checkbox value on every render.
                        textBuilder.AddContent(77, _model.NonStandardContract ? "Yes" : "No");
                    }));
                    checkBoxBuilder.CloseComponent();
                }));
                itemBuilder.CloseComponent();
            }));
            formBuilder.CloseComponent();

            // The details field exists only while the box is ticked, which matches the validator's
            // When rule that requires details only then.
            if (_model.NonStandardContract)
            {
                formBuilder.OpenComponent<MudItem>(78);
                formBuilder.AddComponentParameter(79, "xs", 12);
                formBuilder.AddAttribute(80, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<FATextField<string>>(81);
                    itemBuilder.AddComponentParameter(82, "StyleVariant", FAVariant.Primary);
                    itemBuilder.AddComponentParameter(83, "For", (Expression<Func<string?>>)(() => _model.NonStandardContractDetails));
                    itemBuilder.AddComponentParameter(84, "Label", "Details of non-standard contract:");
                    itemBuilder.AddComponentParameter(85, "Placeholder", "Details");
                    itemBuilder.AddComponentParameter(86, "Value", _model.NonStandardContractDetails);
                    itemBuilder.AddComponentParameter(87, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { _model.NonStandardContractDetails = value; }));
                    itemBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();
            }
        }

        /// <summary>
        /// Lays out the read-only document name or an upload spinner, the picker with its validator
        /// messages, and the EditContext messages for the upload request.
        /// </summary>
        private void BuildDocumentUpload(RenderTreeBuilder uploadGridBuilder)
        {
            uploadGridBuilder.OpenComponent<MudItem>(21);
            uploadGridBuilder.AddComponentParameter(22, "xs", 12);
            uploadGridBuilder.AddComponentParameter(23, "md", 8);
            uploadGridBuilder.AddComponentParameter(24, "Class", "pb-0");
            uploadGridBuilder.AddAttribute(25, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                if (_isUploading)
                {
                    itemBuilder.OpenComponent<Loading>(26);
                    itemBuilder.AddComponentParameter(27, "LoadingText", "Uploading file...");
                    itemBuilder.CloseComponent();
                    return;
                }

                itemBuilder.OpenComponent<FATextField<string>>(28);
                itemBuilder.AddComponentParameter(29, "StyleVariant", FAVariant.Primary);
                itemBuilder.AddComponentParameter(30, "For", (Expression<Func<string?>>)(() => DocumentName));
                // DocumentName changes only through UploadFileAsync, so typing is disabled.
                itemBuilder.AddComponentParameter(31, "ReadOnly", true);
                itemBuilder.AddComponentParameter(32, "Label", "Document");
                itemBuilder.AddComponentParameter(33, "Value", DocumentName);
                itemBuilder.AddComponentParameter(34, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { DocumentName = value; }));
                itemBuilder.CloseComponent();
            }));
            uploadGridBuilder.CloseComponent();
            uploadGridBuilder.AddMarkupContent(35, "\r\n                    ");

            uploadGridBuilder.OpenComponent<MudItem>(36);
            uploadGridBuilder.AddComponentParameter(37, "xs", 12);
            uploadGridBuilder.AddComponentParameter(38, "md", 4);
            uploadGridBuilder.AddComponentParameter(39, "Class", "pb-0");
            uploadGridBuilder.AddAttribute(40, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<FAFileUpload>(41);
                itemBuilder.AddComponentParameter(42, "Colour", Color.Primary);
                // Every picked file goes to UploadFileAsync.
                itemBuilder.AddComponentParameter(43, "FilesChangedEventCallback", EventCallback.Factory.Create<IBrowserFile>(this, UploadFileAsync));
                itemBuilder.AddComponentParameter(44, "IsInForm", true);
                itemBuilder.AddComponentParameter(45, "LinkText", "Upload document");
                itemBuilder.CloseComponent();
                itemBuilder.AddMarkupContent(46, "\r\n                        ");

                itemBuilder.OpenComponent<MudText>(47);
                itemBuilder.AddComponentParameter(48, "Class", "mud-input-helper-text mud-input-error");
                itemBuilder.AddComponentParameter(49, "Color", Color.Error);
                itemBuilder.AddAttribute(50, "ChildContent", (RenderFragment)(textBuilder =>
                {
                    foreach (var message in _validationMessages)
                    {
                        // All messages share sequence number 51 because they come from one call
                        // site inside a loop.
                        textBuilder.AddContent(51, message);
                    }
                }));
                itemBuilder.CloseComponent();
            }));
            uploadGridBuilder.CloseComponent();
            uploadGridBuilder.AddMarkupContent(52, "\r\n                    ");

            uploadGridBuilder.OpenComponent<MudItem>(53);
            uploadGridBuilder.AddComponentParameter(54, "xs", 12);
            uploadGridBuilder.AddComponentParameter(55, "Class", "pt-0");
            uploadGridBuilder.AddAttribute(56, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                // Shows the EditContext messages for the UploadDocumentRequest property, such as
                // the validator's prompt to upload a document.
                itemBuilder.OpenComponent<ValidationMessage<UploadDocument.Request>>(57);
                itemBuilder.AddComponentParameter(58, "For", (Expression<Func<UploadDocument.Request>>)(() => _model.UploadDocumentRequest));
                itemBuilder.CloseComponent();
            }));
            uploadGridBuilder.CloseComponent();
        }

        #endregion
    }
}
