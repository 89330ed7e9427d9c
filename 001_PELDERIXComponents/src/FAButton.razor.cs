/*
 * A MudButton that always renders inside a full-width div. At initialization it applies a filled,
 * full-width look with no shadow, takes Icon as a fallback for StartIcon, and adds a
 * text-transform-none class when asked.
 */
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using PELDERIX.Components.Utilities;

namespace PELDERIX.Components
{
    public class FAButton : MudButton
    {
        [Parameter]
        public bool TextTransformNone { get; set; }

        /// <summary>
        /// The start icon, under the name its callers give it
        /// </summary>
        [Parameter]
        public string? Icon { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mud-width-full");
            builder.AddAttribute(2, "b-hb9iuc1bhe");
            base.BuildRenderTree(builder);
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Variant = MudBlazor.Variant.Filled;              
            FullWidth = true;
            DropShadow = false;
            // Icon is used only when no StartIcon was supplied; a supplied StartIcon wins.
            StartIcon ??= Icon;
            Class += TextTransformNone ? " text-transform-none" : "";
        }

    }
}
