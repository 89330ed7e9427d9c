/*
 * Client-side rules for the create-service form require a name, a description and a nonzero
 * category id, and CascadeMode.Stop ends the category chain at its first failing rule, so an id of
 * 0 reports one message.
 */
using PELDERIX.ClientServices.Web.Client.Components.Management.Services.Create.Model;
using PELDERIX.Library.Validation;
using FluentValidation;

namespace PELDERIX.ClientServices.Web.Client.Components.Management.Services.Create;

public class CreateServiceValidator : AbstractFormValidator<CreateService.Request>
{
    public CreateServiceValidator()
    {
        RuleFor(x => x.Name).NotEmpty()
            .WithMessage("Name cannot be empty");

        RuleFor(x => x.Description).NotEmpty()
            .WithMessage("Description cannot be empty");

        RuleFor(x => x.ServiceCategoryId).Cascade(CascadeMode.Stop)
            .NotEmpty()
            .NotEqual(0)
            .WithMessage("Please select a category.");
    }
}
