/*
 * Requires a non-empty Name on the edit request, with this rule run by the edit dialog on the
 * client side.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.Edit;

using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.Edit.Model;
using PELDERIX.Library.Validation;
using FluentValidation;

public class EditContactListValidator : AbstractFormValidator<EditContactList.Request>
{
    public EditContactListValidator()
    {
        RuleFor(x => x.Name).NotEmpty().WithMessage("Name is required.");
    }
}
