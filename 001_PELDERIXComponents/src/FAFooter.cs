using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PELDERIX.Components
{
    public class FAFooter : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "Style", "background-color: #ffffff;");
            builder.OpenComponent<MudContainer>(2);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<MudPaper>(0);
                container.AddComponentParameter(1, "Outlined", true);
                container.AddComponentParameter(2, "Class", "border-none py-8 px-4");
                container.AddComponentParameter(3, "Width", "100%");
                container.AddComponentParameter(4, "ChildContent", Grid(grid =>
                {
                    // MdAndUp and SmAndDown split the breakpoints between them, so at any width
                    // exactly one of the two layouts is shown.
                    grid.AddContent(0, ShowAt(Breakpoint.MdAndUp, WideLayout));
                    grid.AddContent(1, ShowAt(Breakpoint.SmAndDown, NarrowLayout));
                }));
                container.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        [Parameter] public RenderFragment FooterLinksSectionLeft { get; set; }
        [Parameter] public RenderFragment FooterLinksSectionMiddle { get; set; }
        [Parameter] public RenderFragment FooterLinksSectionRight { get; set; }

        private void WideLayout(RenderTreeBuilder builder)
        {
            builder.AddContent(0, Item("md", 7, Grid(WideColumns)));
            builder.AddContent(1, Item("md", 5, Copyright));
        }

        private void WideColumns(RenderTreeBuilder builder)
        {
            // Three md=4 items fill the nested grid's 12 columns (4+4+4).
            builder.AddContent(0, Item("md", 4, LinksStack(FooterLinksSectionLeft)));
            builder.AddContent(1, Item("md", 4, LinksStack(FooterLinksSectionMiddle)));
            builder.AddContent(2, Item("md", 4, LinksStack(FooterLinksSectionRight)));
        }

        private void NarrowLayout(RenderTreeBuilder builder)
        {
            // On narrow screens the left and middle sections share one stack, giving three xs=4
            // items that together fill the 12 columns.
            builder.AddContent(0, Item("xs", 4, LinksStack(FooterLinksSectionLeft, FooterLinksSectionMiddle)));
            builder.AddContent(1, Item("xs", 4, LinksStack(FooterLinksSectionRight)));
            builder.AddContent(2, Item("xs", 4, Copyright));
        }

        private void Copyright(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Color", Color.Dark);
            builder.AddComponentParameter(2, "Typo", Typo.body2);
            builder.AddComponentParameter(3, "Align", Align.Right);
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(text =>
            {
                text.AddContent(0, "© Northwind Advisory LLP ");
                // The year is read from the local clock on every render, so the notice rolls over
                // without a code change.
                text.AddContent(1, DateTime.Now.Year);
                text.AddContent(2, ". All rights reserved.");
            }));
            builder.CloseComponent();
        }

        private static RenderFragment ShowAt(Breakpoint breakpoint, RenderFragment content) => builder =>
        {
            builder.OpenComponent<MudHidden>(0);
            builder.AddComponentParameter(1, "Breakpoint", breakpoint);
            // Invert turns MudHidden around, so the content is shown only at the given breakpoint
            // instead of being hidden there.
            builder.AddComponentParameter(2, "Invert", true);
            builder.AddComponentParameter(3, "ChildContent", content);
            builder.CloseComponent();
        };

        private static RenderFragment Grid(RenderFragment content) => builder =>
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddComponentParameter(1, "Spacing", 2);
            builder.AddComponentParameter(2, "Justify", Justify.Center);
            builder.AddComponentParameter(3, "ChildContent", content);
            builder.CloseComponent();
        };

        private static RenderFragment Item(string size, int columns, RenderFragment content) => builder =>
        {
            builder.OpenComponent<MudItem>(0);
            // The size string is used as the parameter name, so Item("md", 7, content) sets
            // MudItem's md parameter to 7.
            builder.AddComponentParameter(1, size, columns);
            builder.AddComponentParameter(2, "ChildContent", content);
            builder.CloseComponent();
        };

        private static RenderFragment LinksStack(params RenderFragment[] sections) => builder =>
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Spacing", 0);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(stack =>
            {
                // Sections render one under another in argument order, with no gap because Spacing
                // is 0, and a null section adds nothing to the tree.
                foreach (var section in sections)
                {
                    stack.AddContent(0, section);
                }
            }));
            builder.CloseComponent();
        };
    }
}
