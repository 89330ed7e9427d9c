/*
 * Validates the trustee creation form by requiring a scheme and a contact; NotEmpty rejects each
 * id while it holds its type's default value.
 */
using PELDERIX.ClientServices.Web.Client.Components.Schemes.Trustees.Create.Model;
using PELDERIX.Library.Validation;
using FluentValidation;

namespace PELDERIX.ClientServices.Web.Client.Validation.Schemes.Trustee;
public class CreateTrusteeValidator : AbstractFormValidator<CreateTrustee.Request>
{
    public CreateTrusteeValidator()
    {
        RuleFor(x => x.SchemeId).NotEmpty().WithMessage("Scheme cannot be empty.");
        RuleFor(x => x.ContactId).NotEmpty().WithMessage("Contact cannot be empty.");
    }
}
