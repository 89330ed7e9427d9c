/*
 * Renders a cookie consent banner. When ShowCookiePrompt is true, it shows a filled MudAlert
 * holding a two-column grid: the notice text on one side and two buttons on the other. The
 * wrapping div is rendered in either case, so a hidden prompt leaves an empty div. No click
 * handling is attached here; the alert and both buttons are given fixed id values instead.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PELDERIX.Components
{
    public class FACookiePrompt : ComponentBase
    {
        /// <summary>
        /// Defaults to true, so the prompt appears unless the parent passes false.
        /// </summary>
        [Parameter]
        public bool ShowCookiePrompt { get; set; } = true;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "b-5ury99xe87");
            // Checked on each render, so a parent that later passes false hides the alert on the
            // next render.
            if (ShowCookiePrompt)
            {
                builder.OpenComponent<MudAlert>(2);
                builder.AddComponentParameter(3, "Variant", Variant.Filled);
                builder.AddComponentParameter(4, "NoIcon", true);
                builder.AddComponentParameter(5, "id", "js-cookie-prompt");
                builder.AddComponentParameter(6, "Class", "cookie-dialog mud-alert-cookie-prompt");
                builder.AddAttribute(7, "ChildContent", (RenderFragment)(alert =>
                {
                    alert.OpenComponent<MudGrid>(0);
                    alert.AddAttribute(1, "ChildContent", (RenderFragment)BuildPromptContent);
                    alert.CloseComponent();
                }));
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Fills the MudGrid on its 12-column layout. md 9 and md 3 share one row on medium and
        /// wider screens, while xs 12 stacks the two columns on small screens.
        /// </summary>
        private void BuildPromptContent(RenderTreeBuilder builder)
        {
            // Message column
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "md", 9);
            builder.AddComponentParameter(2, "xs", 12);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudText>(0);
                item.AddComponentParameter(1, "Typo", Typo.h5);
                item.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, "This website uses cookies")));
                item.CloseComponent();

                item.OpenComponent<MudText>(3);
                item.AddComponentParameter(4, "Typo", Typo.subtitle2);
                item.AddAttribute(5, "ChildContent", (RenderFragment)(text =>
                {
                    // AddMarkupContent inserts these strings as raw HTML, which is why the next
                    // fragment's anchor becomes a real link. The embedded line breaks and
                    // indentation collapse to single spaces in the browser.
                    text.AddMarkupContent(0, "\r\n                        We use both essential and non-essential cookies on this site. \r\n                        Essential cookies are used to provide they key functionality needed to provide the website to you. \r\n                        The non-essential cookies allow us to anonymously analyse our traffic and see how the website is used. \r\n                        You may choose to consent to our use of these cookies or reject non-essential cookies. \r\n                        Please see our ");
                    // target _blank opens the notice in a new tab, and rel noopener keeps that tab
                    // from reaching this window through window.opener.
                    text.AddMarkupContent(1, "<a href=\"/CookieNotice\" target=\"_blank\" rel=\"noopener\" b-5ury99xe87>Cookie notice</a> to learn more.\r\n                    ");
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            // Button column
            builder.OpenComponent<MudItem>(4);
            builder.AddComponentParameter(5, "md", 3);
            builder.AddComponentParameter(6, "xs", 12);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudPaper>(0);
                item.AddComponentParameter(1, "Class", "ma-2");
                item.AddComponentParameter(2, "Elevation", 0);
                item.AddAttribute(3, "ChildContent", (RenderFragment)(paper =>
                {
                    // Neither button is given an OnClick, so pressing one runs no C# code here;
                    // its id is its only handle. FAButton gives both the full-width filled style.
                    paper.OpenComponent<FAButton>(0);
                    paper.AddComponentParameter(1, "id", "js-cookie-agree");
                    paper.AddComponentParameter(2, "Color", Color.Success);
                    paper.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Accept all cookies")));
                    paper.CloseComponent();
                }));
                item.CloseComponent();

                item.OpenComponent<MudPaper>(4);
                item.AddComponentParameter(5, "Class", "ma-2");
                item.AddComponentParameter(6, "Elevation", 0);
                item.AddAttribute(7, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<FAButton>(0);
                    paper.AddComponentParameter(1, "id", "js-cookie-disagree");
                    paper.AddComponentParameter(2, "Color", Color.Secondary);
                    paper.AddComponentParameter(3, "Target", "_blank");
                    paper.AddAttribute(4, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Essential cookies only")));
                    paper.CloseComponent();
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
