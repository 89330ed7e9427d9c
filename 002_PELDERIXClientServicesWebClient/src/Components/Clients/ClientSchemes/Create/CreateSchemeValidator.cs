/*
 * Sets the client-side rules for the scheme form: a name is required, and the PSR number must be
 * non-zero before its format is checked.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes.Create;

using PELDERIX.ClientServices.Web.Client.Components.Schemes.Create.Model;
using PELDERIX.Library.Validation;
using FluentValidation;

public class CreateSchemeValidator : AbstractFormValidator<CreateScheme.Request>
{
    public CreateSchemeValidator()
    {
        RuleFor(x => x.Name).NotEmpty().WithMessage("Name is required.");

        // Stop cascade skips the format check when the number is zero, so only one message shows.
        RuleFor(x => x.PSRNumber).Cascade(CascadeMode.Stop).NotEmpty().WithMessage("PSR number is required.").Must(BeFormattedCorrectly).WithMessage("The PSR number should be 8 digits, and start with a 1.");
       
    }

    /// <summary>
    /// For example, 12345678 passes, 21234567 fails on its first digit, 1234567 fails on length,
    /// and a negative value fails because its text starts with '-'.
    /// </summary>
    private bool BeFormattedCorrectly(int psrNumber)
    {
        return psrNumber.ToString()[0] == '1' && psrNumber.ToString().Length == 8;
    }
}
