/*
 * FluentValidation rules for adding a contact to a list: both the contact id and the recipient
 * type id must be non-empty, which rejects their default value, each with its own message.
 */
using PELDERIX.Library.Validation;
using FluentValidation;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.ContactLists.ContactListMember.Model.Create;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists;

public class CreateContactListMemberValidator : AbstractFormValidator<CreateContactListMember.Request>
{
    public CreateContactListMemberValidator()
    {
        RuleFor(x => x.ContactId)
            .NotEmpty()
            .WithMessage("Contact is required.");

        RuleFor(x => x.EmailRecipientTypeId)
            .NotEmpty()
            .WithMessage("Please select a email recipient type.");
    }
}
