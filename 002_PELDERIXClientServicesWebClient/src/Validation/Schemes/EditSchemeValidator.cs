/*
 * Validates the scheme edit form. Name and scheme type are required, and a PSR number is
 * format-checked only when one has been entered, with 0 treated as none.
 */
using PELDERIX.ClientServices.Web.Client.Components.Schemes.Edit.Model;
using PELDERIX.Library.Validation;
using FluentValidation;

namespace PELDERIX.ClientServices.Web.Client.Validation.Schemes;
public class EditSchemeValidator : AbstractFormValidator<EditScheme.Request>
{
    public EditSchemeValidator()
    {
        RuleFor(x => x.Name).NotEmpty().WithMessage("Name is required.");

        RuleFor(x => x.SchemeTypeId).NotEmpty().WithMessage("Scheme type is required.");

        When(x => x.PSRNumber != 0, () =>
        {
            RuleFor(x => x.PSRNumber)
            .Must(BeFormattedCorrectly)
            .WithMessage("The PSR number should be 8 digits, and start with a 1.");
        });
    }

    private bool BeFormattedCorrectly(int psrNumber)
    {
        // Example: 12345678 becomes "12345678", which starts with '1' and is 8 long, so it passes;
        // 1234567 and 22345678 fail.
        return psrNumber.ToString()[0] == '1' && psrNumber.ToString().Length == 8;
    }
}
