/*
 * Response model for one fixed-fee record, with a validator that requires a non-zero FixedFee.
 */
using Microsoft.AspNetCore.Components.Forms;
using FluentValidation;
using PELDERIX.Library.Validation;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.View.Model;
using System.Runtime.CompilerServices;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.FinancialsFixedFee.View.Model.View;

public class ViewFinancialsFixedFee
{
    public class Response
    {
        public int Id { get; set; }

        public int ClientId { get; set; }

        public int ServiceId { get; set; }

        public int ClientServiceId { get; set; }

        public int Year { get; set; }

        public decimal FixedFee { get; set; }

        public string ServiceName { get; set; }

        /// <summary>
        /// True when both ClientId and ServiceId are 0, as on a default-constructed response; no
        /// other field is checked.
        /// </summary>
        public bool ResponseIsEmpty => ClientId == 0 && ServiceId == 0;

        public string? ServiceCategoryName { get; set; }

        /// <summary>
        /// Defaults to false unless the source data sets it.
        /// </summary>
        public bool IsTotalRow { get; set; } = false;

        public string? ServiceOtherName { get; set;}
    }   
}

public class ViewFinancialsFixedFeeValidator : AbstractFormValidator<ViewFinancialsFixedFee.Response>
{
    public ViewFinancialsFixedFeeValidator()
    {
        // NotEmpty on a decimal rejects 0m, so a fee of zero fails with this message.
        RuleFor(x => x.FixedFee)
            .NotEmpty().WithMessage("Please enter a fixed fee.");
    }
}
