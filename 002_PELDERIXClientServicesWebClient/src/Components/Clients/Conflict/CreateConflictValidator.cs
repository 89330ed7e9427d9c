/*
 * Validates the create-conflict form request: its single rule requires User, a ViewUser.Response,
 * to be non-empty, and otherwise reports "Please select a user."
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.Conflict.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Management.Users.Model.View;
using PELDERIX.Library.Validation;
using FluentValidation;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.Conflict
{
	public class CreateConflictValidator : AbstractFormValidator<CreateConflict.Request>
	{
		public CreateConflictValidator() : base()
		{
			RuleFor(i => i.User)
				.NotEmpty<CreateConflict.Request, ViewUser.Response>()
				.WithMessage("Please select a user.");
		}
	}
}
