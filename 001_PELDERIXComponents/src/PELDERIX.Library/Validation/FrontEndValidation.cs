/*
 * Copies FluentValidation results into a Blazor form's message store. Run validates the whole
 * model and replaces every message, while RunForProperty validates one field and replaces only
 * that field's messages. Both then notify the EditContext so the form shows the new messages, and
 * return the validity as an already-completed task.
 */
using FluentValidation;
using Microsoft.AspNetCore.Components.Forms;

namespace PELDERIX.Library.Validation;

/// <summary>
/// Runs a validator against a form's model and puts its messages in the form's ValidationMessageStore.
/// </summary>
public static class FrontEndValidation
{
    public static Task<bool> Run<T>(this ValidationMessageStore store, IValidator<T> validator, T model, EditContext editContext)
    {
        var result = validator.Validate(model);

        store.Clear();
        foreach (var failure in result.Errors)
        {
            store.Add(new FieldIdentifier(model!, failure.PropertyName), failure.ErrorMessage);
        }

        editContext.NotifyValidationStateChanged();
        return Task.FromResult(result.IsValid);
    }

    public static Task<bool> RunForProperty<T>(this ValidationMessageStore store, IValidator<T> validator, T model, EditContext editContext, FieldIdentifier fieldIdentifier)
    {
        var result = validator.Validate(model, options => options.IncludeProperties(fieldIdentifier.FieldName));

        store.Clear(fieldIdentifier);
        // Failures reported under any other property name are not added to this field.
        foreach (var failure in result.Errors.Where(failure => failure.PropertyName == fieldIdentifier.FieldName))
        {
            store.Add(fieldIdentifier, failure.ErrorMessage);
        }

        editContext.NotifyValidationStateChanged();
        return Task.FromResult(result.IsValid);
    }
}
