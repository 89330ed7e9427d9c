/*
 * Defines the rules the create-contract dialog runs on its request: a document request must exist,
 * a client must be set, the contract date must be present, and details are required only when the
 * non-standard flag is set.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Model.Create;
using PELDERIX.Library.Validation;
using FluentValidation;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Create
{
    public class CreateContractValidator : AbstractFormValidator<CreateContract.Request>
    {
        public CreateContractValidator()
        {
            RuleFor(x => x.UploadDocumentRequest).NotNull().WithMessage("Please upload a document.");
            // Zero is the default int value, so it means ClientId was never assigned.
            RuleFor(x => x.ClientId).NotEqual(0).WithMessage("Error, no client selected.");
            RuleFor(x => x.DateOfContract).NotEmpty().WithMessage("Please enter the date of the contract.");

            When(x => x.NonStandardContract, () =>
            {
                RuleFor(x => x.NonStandardContractDetails).NotEmpty().WithMessage("Please enter details of the non-standard contract.");
            });
        }
    }
}
