/*
 * Shows a target wrapped in a MudTooltip with an arrow, placed to the right. The target is the
 * caller's child content if given, else a small SVG circle holding IconLetter, else a MudIcon
 * built from Icon. Tooltip content is attached only when TooltipText has non-whitespace text;
 * otherwise the same MudTooltip is rendered with no content. FullWidth widens both the outer div
 * and, through a class appended at initialization, the tooltip root.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System.Threading.Tasks;

namespace PELDERIX.Components;

public class FATooltip : ComponentBase
{
    [Parameter]
    public string TooltipText { get; set; }

    [Parameter]
    public string Class { get; set; }

    /// <summary>
    /// The default is raw SVG path markup, handed to MudIcon when neither child content nor
    /// IconLetter is supplied.
    /// </summary>
    [Parameter]
    public string Icon { get; set; } = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm1 15h-2v-6h2v6zm0-8h-2V7h2v2z\"/>";

    [Parameter]
    public string IconLetter { get; set; }

    [Parameter]
    public Color Colour { get; set; } = Color.Secondary;

    [Parameter]
    public bool FullWidth { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    protected override async Task OnInitializedAsync()
    {
        if (FullWidth)
        {
            // This runs once, at initialization. A null Class becomes " mud-width-full" because
            // string concatenation treats null as empty.
            Class += " mud-width-full";
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", FullWidth ? "mud-width-full" : "");

        // The two branches use different sequence numbers, so switching between them replaces the
        // tooltip component rather than updating it in place.
        if (!string.IsNullOrWhiteSpace(TooltipText))
        {
            builder.OpenComponent<MudTooltip>(2);
            builder.AddComponentParameter(3, "RootClass", Class);
            builder.AddComponentParameter(4, "Arrow", true);
            builder.AddComponentParameter(5, "Placement", Placement.Right);
            builder.AddComponentParameter(6, "Color", Colour);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)BuildTarget);
            builder.AddAttribute(8, "TooltipContent", (RenderFragment)BuildTooltipContent);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<MudTooltip>(9);
            builder.AddComponentParameter(10, "RootClass", Class);
            builder.AddComponentParameter(11, "Arrow", true);
            builder.AddComponentParameter(12, "Placement", Placement.Right);
            builder.AddComponentParameter(13, "Color", Colour);
            builder.AddAttribute(14, "ChildContent", (RenderFragment)BuildTarget);
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    private void BuildTarget(RenderTreeBuilder builder)
    {
        if (ChildContent != null)
        {
            builder.AddContent(0, ChildContent);
        }
        else if (!string.IsNullOrEmpty(IconLetter))
        {
            // Draws a 25 by 25 SVG with a circle of radius 9 centred at 12.5, 12.5, which leaves a
            // margin of 3.5 on each side.
            builder.OpenElement(1, "svg");
            builder.AddAttribute(2, "width", "25");
            builder.AddAttribute(3, "height", "25");

            builder.OpenElement(4, "circle");
            builder.AddAttribute(5, "cx", "12.5");
            builder.AddAttribute(6, "cy", "12.5");
            builder.AddAttribute(7, "r", "9");
            // Maps the colour name to a MudBlazor palette CSS variable; for example,
            // Color.Secondary gives var(--mud-palette-secondary).
            builder.AddAttribute(8, "fill", "var(--mud-palette-" + Colour.ToString().ToLower() + ")");
            builder.CloseElement();

            builder.OpenElement(9, "text");
            builder.AddAttribute(10, "x", "50%");
            builder.AddAttribute(11, "y", "50%");
            builder.AddAttribute(12, "text-anchor", "middle");
            builder.AddAttribute(13, "fill", "white");
            builder.AddAttribute(14, "font-size", "10px");
            builder.AddAttribute(15, "font-family", "Arial");
            // The letter is centred horizontally with text-anchor and shifted down by 0.3em so it
            // sits near the vertical middle of the circle.
            builder.AddAttribute(16, "dy", ".3em");
            builder.AddContent(17, IconLetter);
            builder.CloseElement();

            builder.CloseElement();
        }
        else
        {
            builder.OpenComponent<MudIcon>(18);
            builder.AddComponentParameter(19, "Class", "pointer");
            builder.AddComponentParameter(20, "Icon", Icon);
            builder.AddComponentParameter(21, "Size", Size.Small);
            builder.AddComponentParameter(22, "Color", Colour);
            builder.CloseComponent();
        }
    }

    private void BuildTooltipContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Class", "fa-tooltip");
        builder.AddComponentParameter(2, "Typo", Typo.body1);
        // The tooltip text is rendered as a plain text node inside MudText.
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, TooltipText)));
        builder.CloseComponent();
    }
}
