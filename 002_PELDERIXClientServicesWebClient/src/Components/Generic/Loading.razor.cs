/*
 * Shows a centred loading message with an indeterminate, secondary-coloured spinner beneath it;
 * ViewEmployer uses it as the placeholder while its data loads.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Generic
{
    [Authorize(Policy = "IsEnabled")]
    public class Loading : ComponentBase
    {
        /// <summary>
        /// Optional text; null or empty falls back to the default italic "Loading...".
        /// </summary>
        [Parameter] public string LoadingText { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddAttribute(1, "Justify", Justify.Center);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<MudItem>(3);
                gridBuilder.AddAttribute(4, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<MudText>(5);
                    itemBuilder.AddAttribute(6, "Align", Align.Center);
                    // Full-width text lets Align.Center centre both the message and the spinner
                    // across the item.
                    itemBuilder.AddAttribute(7, "Class", "mud-width-full");
                    itemBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        // The fixed default is safe to add as raw markup. Custom text goes through
                        // AddContent inside an em element, so it is HTML-encoded rather than
                        // interpreted as markup.
                        if (string.IsNullOrEmpty(LoadingText))
                        {
                            textBuilder.AddMarkupContent(9, "<em>Loading...</em>");
                        }
                        else
                        {
                            textBuilder.OpenElement(10, "em");
                            textBuilder.AddContent(11, LoadingText);
                            textBuilder.CloseElement();
                        }

                        // The break puts the spinner on its own line below the text, whichever
                        // branch ran.
                        textBuilder.AddMarkupContent(12, "<br>");
                        textBuilder.OpenComponent<MudProgressCircular>(13);
                        textBuilder.AddAttribute(14, "Color", Color.Secondary);
                        textBuilder.AddAttribute(15, "Indeterminate", true);
                        textBuilder.CloseComponent();
                    }));
                    itemBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
