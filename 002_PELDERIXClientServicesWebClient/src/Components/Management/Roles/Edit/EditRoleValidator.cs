/*
 * Client-side rules for the role edit form. The name must be non-null, and the description must be
 * non-empty.
 */
using PELDERIX.ClientServices.Web.Client.Components.Management.Roles.Edit.Model;
using PELDERIX.Library.Validation;
using FluentValidation;

namespace PELDERIX.ClientServices.Web.Client.Components.Management.Roles.Edit;

public class EditRoleValidator : AbstractFormValidator<EditRole.Request>
{
    #region Constructor

    public EditRoleValidator()
    {
        // NotNull rejects only null, so an empty name still passes this check.
        RuleFor(x => x.Name)
            .Cascade(CascadeMode.Stop)
            .NotNull()
            .WithMessage($"Please enter a name");

        RuleFor(x => x.Description)
            .Cascade(CascadeMode.Stop)
            .NotEmpty()
            .WithMessage($"Please enter a description");
    }

    #endregion Constructor
}
