/*
 * Rules for the create-client form. The code must be present and pass IsValidIrisCode, and the
 * name must be non-empty. Status and office must not be 0, and the source must be non-empty.
 */
using PELDERIX.Library.Extensions.String;
using PELDERIX.Library.Validation;
using FluentValidation;
using PELDERIX.ClientServices.Web.Client.Components.Clients.Create.Model;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.Create;

public class CreateClientValidator : AbstractFormValidator<CreateClient.Request>
{
    public CreateClientValidator()
    {
        // Each WithMessage applies to the rule just before it, so an empty code and an invalid
        // code show different messages.
        RuleFor(x => x.IrisCode)
            .NotEmpty()
            .WithMessage("Iris code cannot be empty.")
            .Must(StringExtensions.IsValidIrisCode)
            .WithMessage("This Iris code is not valid.");

        RuleFor(x => x.Name)
           .NotEmpty()
           .WithMessage("Name cannot be empty.");

        RuleFor(x => x.ClientStatusId)
           .NotEqual(0)
           .WithMessage("Please select a status.");

        RuleFor(x => x.OfficeId)
          .NotEqual(0)
          .WithMessage("Please select an office.");

        RuleFor(x => x.SourceId)
          .NotEmpty()
          .WithMessage("Please select a source.");
    }
}
