/*
 * FluentValidation rules for the contract edit request, run in the browser through the dialog's
 * EditContext before anything is posted.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Edit;

using FluentValidation;
using PELDERIX.Library.Validation;
using ClientContract = PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Model;

public class EditContractValidator : AbstractFormValidator<ClientContract.Edit.EditContract.Request>
{
    public EditContractValidator()
    {
        // NotEmpty on an int fails for 0, so a request without a document id is rejected.
        RuleFor(x => x.DocumentId).NotEmpty()
            .WithMessage("Please upload a document.");
        RuleFor(x => x.ClientId).NotEqual(0)
            .WithMessage("Error, no client selected.");
        RuleFor(x => x.DateOfContract).NotEmpty()
            .WithMessage("Please enter the date of the contract.");
 
        // Details are required only when the non-standard flag is set; otherwise an empty value
        // passes.
        When(x => x.NonStandardContract, () =>
        {
            RuleFor(x => x.NonStandardContractDetails).NotEmpty()
                .WithMessage("Please enter details of the non-standard contract.");
        });
    }
}
