/*
 * Defines the FluentValidation rules for a new-user request. First name, surname, email and role
 * id must each be non-null, and the email must also be a valid address in ASP.NET Core-compatible
 * mode.
 */
using PELDERIX.ClientServices.Web.Client.Components.Management.Users.Create.Model;
using PELDERIX.Library.Validation;
using FluentValidation;
using FluentValidation.Validators;

namespace PELDERIX.ClientServices.Web.Client.Components.Management.Users.Create;

public class CreateUserValidator : AbstractFormValidator<CreateUser.Request>
{
    public CreateUserValidator()
    {
        RuleFor(x => x.Firstname).Cascade(CascadeMode.Stop).NotNull().WithMessage("Please enter a firstname");
        RuleFor(x => x.Surname).Cascade(CascadeMode.Stop).NotNull().WithMessage("Please enter a surname");
        // With CascadeMode.Stop, a null email reports only the "enter an email" message and skips
        // the format check.
        RuleFor(x => x.Email).Cascade(CascadeMode.Stop).NotNull().WithMessage("Please enter an email")
            .EmailAddress(EmailValidationMode.AspNetCoreCompatible).WithMessage("This email is not valid.");
        RuleFor(x => x.RoleId).Cascade(CascadeMode.Stop).NotNull().WithMessage("Please select a role");
    }
}
