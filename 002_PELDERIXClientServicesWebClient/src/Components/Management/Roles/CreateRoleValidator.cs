/*
 * Checks a create-role request before it is sent: Name is only rejected when null, so an empty
 * string passes, while Description must not be null, empty or only whitespace.
 */
using static PELDERIX.ClientServices.Web.Client.Components.Management.Roles.Create.Model.CreateRole;
using PELDERIX.Library.Validation;
using FluentValidation;

namespace PELDERIX.ClientServices.Web.Client.Components.Management.Roles
{
    public class CreateRoleValidator : AbstractFormValidator<Request>
    {
        public CreateRoleValidator()
        {
            RuleFor(x => x.Name)
                .Cascade(CascadeMode.Stop)
                .NotNull()
                .WithMessage("Please enter a name");

            // NotEmpty is stricter than the NotNull rule on Name above.
            RuleFor(x => x.Description)
                .Cascade(CascadeMode.Stop)
                .NotEmpty()
                .WithMessage("Please enter a description");
        }
    }
}
