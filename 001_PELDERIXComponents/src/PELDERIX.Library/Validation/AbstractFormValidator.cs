using FluentValidation;

namespace PELDERIX.Library.Validation;

/// <summary>
/// A FluentValidation validator that a form can also call one property at a time.
/// </summary>
public abstract class AbstractFormValidator<T> : AbstractValidator<T>
{
    /// <summary>
    /// MudBlazor's form validation: the messages of one property of the model.
    /// </summary>
    public Func<object, string, Task<IEnumerable<string>>> ValidateValue => async (model, propertyName) =>
    {
        var result = await ValidateAsync(ValidationContext<T>.CreateWithOptions((T)model, options => options.IncludeProperties(propertyName)));
        return result.IsValid ? Array.Empty<string>() : result.Errors.Select(error => error.ErrorMessage);
    };
}
