/*
 * Form rules for creating a client service. They require a start date, service, contact list,
 * contract, frequency type and DP role, plus a positive frequency, and require free-text details
 * only when the chosen service is marked as other.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Create.Model;
using PELDERIX.Library.Validation;
using FluentValidation;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Create;

public class CreateClientServiceValidator : AbstractFormValidator<CreateClientService.Request>
{
	public CreateClientServiceValidator()
	{
		RuleFor(x => x.StartDate)
			.NotEmpty()
			.WithMessage("Start date is required.");

		RuleFor(x => x.ServiceId).NotEqual(0).WithMessage("Please select a service.");

		// Looks the chosen id up in Services; ServiceId 5 matching a service whose IsOther is true
		// makes ServiceOtherName required, while no match gives null and skips the rule.
		When(x => x.ServiceId > 0 && x.Services.FirstOrDefault(y => y.Id == x.ServiceId)?.IsOther == true, () =>
		{
			RuleFor(x => x.ServiceOtherName)
				.NotEmpty().WithMessage("Please enter details of the 'Other' service.");
		});

		RuleFor(x => x.ContactListId).NotEqual(0).WithMessage("Please select a contact list.");

		RuleFor(x => x.ContractId).NotEmpty().WithMessage("Please upload or select a contract.");

		RuleFor(x => x.Frequency).GreaterThan(0).WithMessage("Please enter a frequency value.");

		RuleFor(x => x.ServiceFrequencyTypeId).NotEqual(0).WithMessage("Please select a frequency type.");

		RuleFor(x => x.DPRoleId).NotEqual(0).WithMessage("Please select a DP role.");
	}
}
