/*
 * Wraps a MudBlazor checkbox in a div and accepts older parameter names. Before parameters reach
 * the base component, Checked, CheckedChanged and Text are renamed to Value, ValueChanged and
 * Label. After initialization the component is given the secondary colour and small size, and its
 * class falls back to the style variant's name.
 */
using PELDERIX.Components.Utilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System.Threading.Tasks;

namespace PELDERIX.Components;

public class FACheckBox<T> : MudBlazor.MudCheckBox<T>
{
    [Parameter]
    public FAVariant StyleVariant { get; set; }

    /// <summary>
    /// The MudBlazor 6 name of Value
    /// </summary>
    [Parameter]
    public T? Checked { get; set; }

    /// <summary>
    /// The MudBlazor 6 name of ValueChanged
    /// </summary>
    [Parameter]
    public EventCallback<T> CheckedChanged { get; set; }

    public override Task SetParametersAsync(ParameterView parameters)
    {
        // The incoming parameters are copied into a mutable dictionary so old names can be swapped
        // for the base names. Checked and CheckedChanged here therefore never receive values
        // themselves.
        var values = parameters.ToDictionary().ToDictionary(p => p.Key, p => p.Value);
        if (values.Remove(nameof(Checked), out var value))
        {
            values[nameof(Value)] = value;
        }
        if (values.Remove(nameof(CheckedChanged), out var valueChanged))
        {
            values[nameof(ValueChanged)] = valueChanged;
        }
        if (values.Remove("Text", out var text))
        {
            values[nameof(Label)] = text;
        }
        return base.SetParametersAsync(ParameterView.FromDictionary(values));
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        base.BuildRenderTree(builder);
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        base.Color = Color.Secondary;
        base.Size = MudBlazor.Size.Small;
        // An explicit Class is kept; otherwise the variant name is used, or an empty string when
        // StyleVariant is null.
        base.Class = base.Class != null ? base.Class : StyleVariant != null ? StyleVariant.Name : "";
    }
}
