/*
 * Validates the edit-user form. Firstname and surname must be filled in and a role chosen.
 * NotEmpty fails on null or on its type's default value, so an unset RoleId counts as no role.
 */
using PELDERIX.ClientServices.Web.Client.Components.Management.Users.Edit.Model;
using PELDERIX.Library.Validation;
using FluentValidation;

namespace PELDERIX.ClientServices.Web.Client.Components.Management.Users.Edit;

public class EditUserValidator : AbstractFormValidator<EditUser.Request>
{
    public EditUserValidator()
    {
        RuleFor(x => x.Firstname).Cascade(CascadeMode.Stop).NotEmpty().WithMessage("Please enter a firstname");
        RuleFor(x => x.Surname).Cascade(CascadeMode.Stop).NotEmpty().WithMessage("Please enter a surname");
        RuleFor(x => x.RoleId).Cascade(CascadeMode.Stop).NotEmpty().WithMessage("Please select a role");
    }
}
