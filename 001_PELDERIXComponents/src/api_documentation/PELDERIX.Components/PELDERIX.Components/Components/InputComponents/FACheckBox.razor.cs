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
        base.Class = base.Class != null ? base.Class : StyleVariant != null ? StyleVariant.Name : "";
    }
}
