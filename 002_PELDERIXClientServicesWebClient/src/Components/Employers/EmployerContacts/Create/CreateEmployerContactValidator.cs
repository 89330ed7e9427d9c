/*
 * Checks a create request before it is sent: EmployerId and ContactId must each be nonzero, and
 * each failure reports its own message asking the user to select one.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerContacts.Create.Model;
using PELDERIX.Library.Validation;
using FluentValidation;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerContacts.Create;

public class CreateEmployerContactValidator : AbstractFormValidator<CreateEmployerContact.Request>
{
    public CreateEmployerContactValidator()
    {
        // CascadeMode.Stop ends each rule at its first failed check, and WithMessage attaches to
        // the NotEqual(0) check.
        RuleFor(x => x.EmployerId)
            .Cascade(CascadeMode.Stop)
            .NotNull()
            .NotEqual(0)
            .WithMessage("Please select an employer.");
        
        RuleFor(x => x.ContactId)
            .Cascade(CascadeMode.Stop)
            .NotNull()
            .NotEqual(0)
            .WithMessage("Please select a contact.");
    }
}
