/*
 * Validates the create-employer form. A name is required, and both type ids must differ from 0,
 * which is their int default when nothing has been selected.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.Create.Model;
using PELDERIX.Library.Validation;
using FluentValidation;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.Create;

public class CreateEmployerValidator : AbstractFormValidator<CreateEmployer.Request>
{
    public CreateEmployerValidator()
    {
        RuleFor(x => x.Name).NotEmpty().WithMessage("Name cannot be empty.");
        RuleFor(x => x.EmployerTypeId).NotEqual(0).WithMessage("Please select an employer type.");
        RuleFor(x => x.EmployerTypeOfBusinessId).NotEqual(0).WithMessage("Please select an employer type of business.");
    }
}
