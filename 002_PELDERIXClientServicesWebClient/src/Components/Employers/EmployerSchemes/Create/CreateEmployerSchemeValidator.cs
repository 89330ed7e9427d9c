/*
 * Client-side rules for the create request. EmployerId and SchemeId must each be non-zero,
 * checking stops at the first failure per property, and each rule shows its own message.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.Create.Model;
using PELDERIX.Library.Validation;
using FluentValidation;


namespace PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.Create;

public class CreateEmployerSchemeValidator : AbstractFormValidator<CreateEmployerScheme.Request>
{
    public CreateEmployerSchemeValidator()
    {
        RuleFor(x => x.EmployerId).Cascade(CascadeMode.Stop).NotNull().NotEqual(0).WithMessage("Please select an employer.");
        RuleFor(x => x.SchemeId).Cascade(CascadeMode.Stop).NotNull().NotEqual(0).WithMessage("Please select a scheme.");
    }
}
