/*
 * Client-side rules for the edit form, requiring a client role type to be chosen.
 */
using FluentValidation;

using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientTeam.Edit.Model;
using PELDERIX.Library.Validation;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientTeam.Edit
{
    public class EditClientTeamValidator : AbstractFormValidator<EditClientTeam.Request>
    {
        public EditClientTeamValidator()
        {
            // Cascade Stop ends the chain at the first failing rule, so the shared message appears
            // at most once; a value of 0 fails NotEqual.
            RuleFor(i => i.ClientRoleTypeId).Cascade(CascadeMode.Stop).NotNull().WithMessage("Please select a client role type.").NotEqual(0).WithMessage("Please select a client role type.");
        }
    }
}
