/*
 * Applies to the edit-form request the same three rules as the create validator. Both contact-list
 * ids must be selected, and details are required only for a non-standard notification.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.GDPR.Edit.Model;
using PELDERIX.Library.Validation;
using FluentValidation;

namespace PELDERIX.ClientServices.Web.Client.Validation.Clients.GDPR;

public class EditGDPRValidator : AbstractFormValidator<EditGDPR.Request>
{
    public EditGDPRValidator()
    {
        // Both checks share one message, so the user sees the same prompt whichever of them
        // rejects the id.
        RuleFor(x => x.SubProcessorContactListId)
            .NotEmpty().WithMessage("Please select a contact list.")
            .NotEqual(0).WithMessage("Please select a contact list.");

        RuleFor(x => x.BreachNotificationContactListId)
            .NotEmpty().WithMessage("Please select a contact list.")
            .NotEqual(0).WithMessage("Please select a contact list.");

        When(x => x.NonStandardSubProcessorNotification, () =>
        {
            RuleFor(x => x.NonStandardDetails)
            .NotEmpty().WithMessage("Please enter details of the non-standard contract clause.");
        });
    }
}
