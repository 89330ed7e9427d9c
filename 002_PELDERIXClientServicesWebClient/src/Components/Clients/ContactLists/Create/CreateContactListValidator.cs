/*
 * Client-side rules for a new contact list request: a missing or empty name is reported as "Name
 * is required."
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.Create.Model;
using PELDERIX.Library.Validation;
using FluentValidation;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.Create;

public class CreateContactListValidator : AbstractFormValidator<CreateContactList.Request>
{
    public CreateContactListValidator()
    {
        RuleFor(x => x.Name).NotEmpty().WithMessage("Name is required.");
    }
}
