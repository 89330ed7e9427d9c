/*
 * Validates an upload request's FileSize: it must be present, above zero and at most 50 MB.
 */
using static PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Document.Model.Upload.UploadDocument;
using PELDERIX.Library.Validation;
using FluentValidation;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientContracts
{
    public class UploadDocumentValidator : AbstractFormValidator<Request>
    {
        public UploadDocumentValidator()
        {
            // Cascade Stop skips the size limit once the empty check fails, so a null size reports
            // only "File cannot be empty."
            RuleFor(x => x.FileSize)
                .Cascade(CascadeMode.Stop)
                .Must(FileHasSomeContent).WithMessage("File cannot be empty.")
                .Must(FileSizeDoesNotExceedMaxFileSize).WithMessage("File cannot exceed 50 MB.");   
        }

        private bool FileHasSomeContent(long? fileSize)
        {
            if (fileSize != null)
            {
                return fileSize > 0;
            }
            return false;
        }

        private bool FileSizeDoesNotExceedMaxFileSize(long? fileSize)
        {
            // 52428800 is 50 × 1024 × 1024 bytes, so a file of exactly that size passes.
            return fileSize <= 52428800;
        }
    }
}
