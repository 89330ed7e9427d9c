/*
 * Declares the field rules for an edit-client request, each with its own failure message: Iris
 * code and name are required, and the Iris code must also pass IsValidIrisCode.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.Edit.Model;
using PELDERIX.Library.Extensions.String;
using PELDERIX.Library.Validation;
using FluentValidation;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.Edit
{
    public class EditClientValidator : AbstractFormValidator<EditClient.Request>
    {
        public EditClientValidator()
        {
            RuleFor(x => x.IrisCode)
                .NotEmpty().WithMessage("Iris code cannot be empty.")
                .Must(irisCode => irisCode.IsValidIrisCode()).WithMessage("This Iris code is not valid.");

            RuleFor(x => x.Name)
                .NotEmpty().WithMessage("Name cannot be empty.");

            // An id of 0 counts as no status or office selected.
            RuleFor(x => x.ClientStatusId)
                .NotEqual(0).WithMessage("Please select a status.");

            RuleFor(x => x.OfficeId)
                .NotEqual(0).WithMessage("Please select an office.");

            // On an int, NotEmpty rejects the default 0, matching the NotEqual(0) checks above.
            RuleFor(x => x.SourceId)
                .NotEmpty().WithMessage("Please select a source.");
        }
    }
}
