/*
 * Renders the /reporting page as a placeholder: an FATitleWithIcon heading titled Reporting in the
 * warning colour, followed by an FACard titled Coming soon that holds one body1 MudText line
 * saying the feature is under development.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using PELDERIX.Components;

namespace PELDERIX.ClientServices.Web.Client.Pages
{

    [Authorize(Policy = "IsEnabled")]
    [Route("/reporting")]
    public class Reporting : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FATitleWithIcon>(0);
            // Icon is given inline SVG element markup rather than a named icon.
            builder.AddComponentParameter(1, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><rect height=\"11\" width=\"4\" x=\"4\" y=\"9\"/><rect height=\"7\" width=\"4\" x=\"16\" y=\"13\"/><rect height=\"16\" width=\"4\" x=\"10\" y=\"4\"/></g></g>");
            builder.AddComponentParameter(2, "Colour", Color.Warning);
            builder.AddComponentParameter(3, "Title", "Reporting");
            builder.CloseComponent();

            // Skipping sequence number 4 is harmless; Blazor only needs sequence numbers to be
            // unique and in source order within a builder.
            builder.OpenComponent<FACard>(5);
            builder.AddComponentParameter(6, "Title", "Coming soon");
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<MudText>(8);
                cardBuilder.AddComponentParameter(9, "Typo", Typo.body1);
                cardBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(textBuilder =>
                {
                    textBuilder.AddContent(11, "This feature is under development and coming soon!");
                }));
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
