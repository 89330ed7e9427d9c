/*
 * FluentValidation rules for the edit-client-service form, each giving the shown message when its
 * field fails.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Edit.Model;
using PELDERIX.Library.Validation;
using FluentValidation;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Edit;

public class EditClientServiceValidator : AbstractFormValidator<EditClientService.Request>
{
    public EditClientServiceValidator()
    {
        RuleFor(x => x.StartDate).NotEmpty().WithMessage("Start date is required.");
        // End date is optional; when it is set it must be strictly later than the start date, so
        // an end equal to the start fails.
        When(x => x.EndDate.HasValue, () =>
        {
            RuleFor(x => x.EndDate).GreaterThan(x => x.StartDate).WithMessage("End date must be after start date.");
        });
        // An unselected int id stays at its default of 0, so 0 means no contact list was chosen.
        RuleFor(x => x.ContactListId).NotEqual(0).WithMessage("Please select a contact list.");
        // NotEmpty on an int fails for 0, which here means no contract id is set.
        RuleFor(x => x.ContractId).NotEmpty().WithMessage("Please upload or select a contract.");
        // Frequency must be at least 1.
        RuleFor(x => x.Frequency).GreaterThan(0).WithMessage("Please enter a frequency value."); 
        
        // The other-service name is required only while ServiceIsOther is true.
        When(x => x.ServiceIsOther, () =>
        {
            RuleFor(x => x.ServiceOtherName).NotEmpty().WithMessage("Please enter details of the 'Other' service.");
        });
        
    }
}
