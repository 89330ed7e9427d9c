/*
 * Validates the create-contact form. Firstname and surname must be filled in, the email must be
 * filled in and shaped like an address, and through the base class a form can check one property
 * at a time.
 */
using PELDERIX.ClientServices.Web.Client.Components.Contacts.Create.Model;
using PELDERIX.Library.Validation;
using FluentValidation;
using FluentValidation.Validators;

namespace PELDERIX.ClientServices.Web.Client.Components.Contacts.Create;

public class CreateContactValidator : AbstractFormValidator<CreateContact.Request>
{
    public CreateContactValidator()
    {
        RuleFor(x => x.Firstname).NotEmpty().WithMessage("Please enter a firstname");
        RuleFor(x => x.Surname).NotEmpty().WithMessage("Please enter a surname");
        // With the Stop cascade, an empty email gives only the empty message. The format check
        // then needs exactly one @ that is neither first nor last.
        RuleFor(x => x.Email).Cascade(CascadeMode.Stop).NotEmpty().WithMessage("Please enter an email")
            .EmailAddress(EmailValidationMode.AspNetCoreCompatible).WithMessage("This email is not valid.");
    }
}
