/*
 * Applies the same three rules as employer creation to the edit form: a non-empty name and both
 * type ids other than 0. Id and the verification fields are not checked.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.Edit.Model;
using PELDERIX.Library.Validation;
using FluentValidation;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.Edit;

public class EditEmployerValidator : AbstractFormValidator<EditEmployer.Request>
{
    public EditEmployerValidator()
    {
        RuleFor(x => x.Name).NotEmpty().WithMessage("Name cannot be empty.");
        RuleFor(x => x.EmployerTypeId).NotEqual(0).WithMessage("Please select an employer type.");
        RuleFor(x => x.EmployerTypeOfBusinessId).NotEqual(0).WithMessage("Please select an employer type of business.");
    }
}
