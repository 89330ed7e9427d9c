/*
 * Renders a heading row: a div holding a flat, transparent MudPaper flex container. Inside it is a
 * filled avatar showing the icon, followed by the title as h4 primary-coloured text. Each nested
 * level is built by its own RenderFragment method, which is passed as ChildContent to the
 * component above it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PELDERIX.Components;

public class FATitleWithIcon : ComponentBase
{
    [Parameter]
    public string Title { get; set; }
    [Parameter]
    public string Icon { get; set; }
    [Parameter]
    public MudBlazor.Color Colour { get; set; }

    /// <summary>
    /// Sequence numbers are fixed per call site so that Blazor's diffing can match frames between
    /// renders. Each fragment method starts its own numbering at 0.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.OpenComponent<MudPaper>(1);
        builder.AddComponentParameter(2, "Class", "d-flex pb-5 mt-2");
        builder.AddComponentParameter(3, "Elevation", 0);
        builder.AddComponentParameter(4, "Width", "auto");
        // Builds an inline style that sets the paper's background to MudBlazor's transparent
        // shade.
        builder.AddComponentParameter(5, "Style", "background:" + Colors.Shades.Transparent + ";");
        builder.AddAttribute(6, "ChildContent", (RenderFragment)BuildPaperContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildPaperContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudAvatar>(0);
        // The avatar background takes the caller's Colour, while the icon inside it is drawn in
        // the surface colour so it contrasts with that background.
        builder.AddComponentParameter(1, "Color", Colour);
        builder.AddComponentParameter(2, "Variant", Variant.Filled);
        builder.AddComponentParameter(3, "Class", "mr-4");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)BuildAvatarContent);
        builder.CloseComponent();

        builder.OpenComponent<MudText>(5);
        builder.AddComponentParameter(6, "Typo", Typo.h4);
        builder.AddComponentParameter(7, "Color", MudBlazor.Color.Primary);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)BuildTitleContent);
        builder.CloseComponent();
    }

    private void BuildAvatarContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudIcon>(0);
        builder.AddComponentParameter(1, "Color", MudBlazor.Color.Surface);
        builder.AddComponentParameter(2, "Size", Size.Large);
        builder.AddComponentParameter(3, "Icon", Icon);
        builder.AddComponentParameter(4, "Class", "pa-1");
        builder.CloseComponent();
    }

    private void BuildTitleContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        builder.AddContent(1, Title);
        builder.CloseElement();
    }
}
