/*
 * Wraps a MudBlazor numeric field in a div and, once initialized, replaces its CSS class with the
 * style variant's name, or with an empty string when no variant is set.
 */
using PELDERIX.Components.Utilities;
using System.Threading.Tasks;

namespace PELDERIX.Components;

public class FANumericField<T> : MudBlazor.MudNumericField<T>
{
    [Microsoft.AspNetCore.Components.Parameter]
    public FAVariant StyleVariant { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        base.BuildRenderTree(builder);
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        base.Class = StyleVariant is null ? "" : StyleVariant.Name;
    }
}
