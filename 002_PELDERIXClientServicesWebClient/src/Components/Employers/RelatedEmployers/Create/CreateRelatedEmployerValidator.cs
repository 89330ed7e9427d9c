/*
 * FluentValidation rules for the create request require both EmployerId and RelatedEmployerId to
 * be non-zero, and Cascade Stop keeps each property to one message. Since both ids are
 * non-nullable ints, the NotEqual(0) check is what catches a missing selection.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.RelatedEmployers.Create.Model;
using PELDERIX.Library.Validation;
using FluentValidation;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.RelatedEmployers.Create;

public class CreateRelatedEmployerValidator : AbstractFormValidator<CreateRelatedEmployer.Request>
{
    public CreateRelatedEmployerValidator()
    {
        RuleFor(x => x.EmployerId)
            .Cascade(CascadeMode.Stop)
            .NotNull()
            .WithMessage("Please select an employer.")
            .NotEqual(0)
            .WithMessage("Please select an employer.");

        RuleFor(x => x.RelatedEmployerId)
            .Cascade(CascadeMode.Stop)
            .NotNull()
            .WithMessage("Please select a related employer.")
            .NotEqual(0)
            .WithMessage("Please select a related employer.");
    }
}
