/*
 * Wraps a MudBlazor date picker in a div. On every parameter update it makes the picker editable,
 * takes its CSS class from the style variant, and defaults the date format to dd/MM/yyyy.
 */
using PELDERIX.Components.Utilities;
using System.Threading.Tasks;

namespace PELDERIX.Components;

public class FADatePicker : MudBlazor.MudDatePicker
{
    [Microsoft.AspNetCore.Components.Parameter]
    public FAVariant StyleVariant { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        base.BuildRenderTree(builder);
        builder.CloseElement();
    }

    public override Task SetParametersAsync(Microsoft.AspNetCore.Components.ParameterView parameters)
    {
        base.Editable = true;
        // The incoming variant is read first because StyleVariant itself is only assigned once
        // base.SetParametersAsync runs.
        var styleVariant = parameters.TryGetValue<FAVariant>(nameof(StyleVariant), out var incomingVariant) ? incomingVariant : StyleVariant;
        base.Class = styleVariant is null ? "" : styleVariant.Name;
        base.DateFormat = parameters.TryGetValue<string>(nameof(DateFormat), out var dateFormat) ? dateFormat : "dd/MM/yyyy";

        return base.SetParametersAsync(parameters);
    }
}
