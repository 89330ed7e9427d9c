/*
 * Extends MudLink so callers can pass link text, an optional icon and a colour name as strings. At
 * initialisation these become the link's Color and ChildContent, and the base link renders inside
 * an inline div.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PELDERIX.Components;

public class FALink : MudLink
{
    [Parameter]
    public string Icon { get; set; }
    [Parameter]
    public string LinkText { get; set; }
    /// <summary>
    /// The link's colour by name, e.g. "Color.Secondary"
    /// </summary>
    [Parameter]
    public string? Colour { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "display:inline");
        builder.AddAttribute(2, "b-08ww06uxfw");
        base.BuildRenderTree(builder);
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Strips the "Color." prefix and parses the rest case-sensitively, so "Color.Secondary"
        // and "Secondary" both give Color.Secondary. A null or unknown name leaves Color
        // unchanged.
        if (Enum.TryParse<Color>(Colour?.Replace("Color.", ""), out var colour))
        {
            Color = colour;
        }

        var linkText = (RenderFragment)(builder =>
        {
            builder.AddContent(3, LinkText);
        });

        if (!string.IsNullOrWhiteSpace(Icon))
        {
            var iconDisplay = (RenderFragment)(builder =>
            {
                builder.OpenComponent<MudIcon>(4);
                builder.AddComponentParameter(5, "Icon", Icon);
                builder.AddComponentParameter(6, "Title", LinkText);
                builder.AddComponentParameter(7, "Style", "font-size: 1em; position:relative; top:0.15em; margin-right:8px");
                builder.CloseComponent();
            });
            
            // Adding two RenderFragment delegates combines them, so the icon renders first and the
            // text after it. Either branch replaces any ChildContent the caller passed.
            ChildContent = iconDisplay + linkText;
        }
        else
        {
            ChildContent = linkText;
        }
    }
}
