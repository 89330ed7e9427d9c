/*
 * FluentValidation rules for the add-year request, which the dialog runs on each field change and
 * on submit; the viewed year, the year to add and the client id must all be non-zero.
 */
using PELDERIX.Library.Validation;
using FluentValidation;
using static PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsFixedFee.AddYear.Model.AddYearFinancialsFixedFee;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsFixedFee.AddYear;

public class AddYearFinancialsFixedFeeValidator : AbstractFormValidator<Request>
{
    public AddYearFinancialsFixedFeeValidator()
    {
        RuleFor(x => x.Year).NotEmpty().WithMessage("Please enter a year.");
        RuleFor(x => x.YearToAdd).NotEmpty().WithMessage("Please enter a year to create.");
        RuleFor(x => x.ClientId).NotEmpty().WithMessage("Client Id cannot be empty.");
    }
}
