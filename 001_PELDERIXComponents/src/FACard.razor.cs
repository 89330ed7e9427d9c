/*
 * A MudCard variant that renders an inner MudCard inside a div and forwards the inherited card
 * parameters to it. The inner card holds a header showing Title, followed by a content section
 * with the caller's ChildContent.
 */
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Authorization;

namespace PELDERIX.Components
{
    public class FACard : MudCard
    {
        [Parameter]
        public string Title { get; set; }        

        /// <summary>
        /// The base card's own rendering is never called, so visual settings reach the inner
        /// MudCard only through the parameters forwarded here. Inherited parameters not listed are
        /// not passed on.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "b-f4p4lyc5nz");
            builder.OpenComponent<MudCard>(2);
            builder.AddMultipleAttributes(3, UserAttributes);
            builder.AddComponentParameter(4, "Class", Class);
            builder.AddComponentParameter(5, "Style", Style);
            builder.AddComponentParameter(6, "Outlined", Outlined);
            builder.AddComponentParameter(7, "Square", Square);
            builder.AddComponentParameter(8, "Elevation", Elevation);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardHeader>(0);
                card.AddComponentParameter(1, "Class", "fa-card-title");
                card.AddAttribute(2, "ChildContent", (RenderFragment)(header => header.AddContent(0, Title)));
                card.CloseComponent();

                card.OpenComponent<MudCardContent>(3);
                // Title and ChildContent are placed as given; a null Title leaves the header
                // empty.
                card.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, ChildContent)));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

    }
}
