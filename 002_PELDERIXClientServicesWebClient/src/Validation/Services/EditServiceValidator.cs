/*
 * Validates the service edit form, requiring a name, a description and a selected category, each
 * with its own message.
 */
using PELDERIX.ClientServices.Web.Client.Components.Management.Services.Edit.Model;
using PELDERIX.Library.Validation;
using FluentValidation;

namespace PELDERIX.ClientServices.Web.Client.Validation.Services;

public class EditServiceValidator : AbstractFormValidator<EditService.Request>
{
    public EditServiceValidator()
    {
        RuleFor(x => x.Name).NotEmpty().WithMessage("Name cannot be empty");
        RuleFor(x => x.Description).NotEmpty().WithMessage("Description cannot be empty");
        // Stop makes NotEqual run only if NotEmpty passed, so an unselected category yields a
        // single message.
        RuleFor(x => x.ServiceCategoryId).Cascade(CascadeMode.Stop).NotEmpty().WithMessage("Please select a category.").NotEqual(0).WithMessage("Please select a category.");
    }
}
