/*
 * Validates a fixed-fee creation request so that it has a four-character year and a fixed fee,
 * each failure with its own message.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsFixedFee.Create.Model;
using PELDERIX.Library.Validation;
using FluentValidation;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.FinancialsFixedFee.Create
{
	public class CreateFinancialsFixedFeeValidator : AbstractFormValidator<PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsFixedFee.Create.Model.CreateFinancialsFixedFee.Request>
	{
		public CreateFinancialsFixedFeeValidator()
		{
			// The length test works on the year's text form, so 2024 passes and 999 fails.
			RuleFor(x => x.Year)
				.NotEmpty()
				.WithMessage("Please enter a year.")
				.Must(x => x.ToString().Length == 4)
				.WithMessage("Please enter a 4 digit year.");

			RuleFor(x => x.FixedFee)
				.NotEmpty()
				.WithMessage("Please enter a fixed fee.");
		}
	}
}
