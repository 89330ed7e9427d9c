/*
 * Checks a create request on the client side: it rejects a request whose `EmployerId` is unset
 * (0), with a prompt to pick an employer.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientEmployers.Create.Model;
using PELDERIX.Library.Validation;
using FluentValidation;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientEmployers.Create
{
    public class CreateClientEmployerValidator : AbstractFormValidator<CreateClientEmployer.Request>
    {
        public CreateClientEmployerValidator()
        {
            // `CascadeMode.Stop` skips `NotEqual` once `NotNull` fails. Since the property is a
            // non-nullable int, the default of 0 is the case that actually fails.
            RuleFor(x => x.EmployerId)
                .Cascade(CascadeMode.Stop).NotNull()
                .WithMessage("Please select an employer.")
                .NotEqual(0)
                .WithMessage("Please select an employer.");
        }
    }
}
