/*
 * Renders an inner MudIcon with this component's parameters and forwards clicks to OnClick. The
 * colour swaps to HoverColor while the pointer is over the icon and returns to the colour captured
 * at initialisation when the pointer leaves.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
namespace PELDERIX.Components;

public class FAIcon : MudIcon
{
    [Parameter] public EventCallback OnClick { get; set; }
    [Parameter] public MudBlazor.Color HoverColor { get; set; }
    /// <summary>
    /// This is recorded once, at initialisation, so mouseout restores that first value even if the
    /// parent later passes a different Color.
    /// </summary>
    private MudBlazor.Color InitialColor;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudIcon>(0);
        builder.AddAttribute(1, "Class", Class);
        builder.AddAttribute(2, "Color", Color);
        builder.AddAttribute(3, "Icon", Icon);
        builder.AddAttribute(4, "Size", Size);
        builder.AddAttribute(5, "Title", Title);
        // The mouse event arguments are dropped, and OnClick is invoked without them.
        builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
        builder.AddAttribute(7, "Style", Style);
        // Because these callbacks use this component as receiver, the component re-renders after
        // each handler, which pushes the changed Color to the inner MudIcon.
        builder.AddAttribute(8, "onmouseover", EventCallback.Factory.Create<MouseEventArgs>(this, HoverEffect));
        builder.AddAttribute(9, "onmouseout", EventCallback.Factory.Create<MouseEventArgs>(this, EndHover));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        InitialColor = Color;
    }

    private void HoverEffect()
    {
        Color = HoverColor;
    }

    private void EndHover()
    {
        Color = InitialColor;
    }
}
