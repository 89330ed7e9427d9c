/*
 * Renders one navigation link in two copies, each wrapped in a MudHidden with Invert set, so the
 * first copy shows only from the small breakpoint up and the second only on extra-small screens.
 * RenderLink builds both copies. They differ only in the wrapper CSS class and an extra colour
 * setting on the mobile copy. Clicking either copy goes through ButtonClick to the EventCallback
 * supplied by the parent.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace PELDERIX.Components;

public class FANavLinkEventCallback : ComponentBase
{
    /// <summary>
    /// Value-less attribute put on the wrapper div so styles scoped to this component match it.
    /// </summary>
    private const string CssScope = "b-5k298lu8pz";

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    public string Icon { get; set; }

    [Parameter]
    public EventCallback EventCallback { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudHidden>(0);
        builder.AddComponentParameter(1, "Breakpoint", Breakpoint.SmAndUp);
        builder.AddComponentParameter(2, "Invert", true);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(desktop => RenderLink(desktop, "fa-nav-link", false)));
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\r\n");
        builder.OpenComponent<MudHidden>(5);
        builder.AddComponentParameter(6, "Breakpoint", Breakpoint.Xs);
        builder.AddComponentParameter(7, "Invert", true);
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(mobile => RenderLink(mobile, "fa-nav-link-mobile", true)));
        builder.CloseComponent();
    }

    private void RenderLink(RenderTreeBuilder builder, string cssClass, bool mobile)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", cssClass);
        builder.AddAttribute(2, CssScope);
        builder.OpenComponent<MudNavLink>(3);
        builder.AddComponentParameter(4, "Icon", Icon);
        // The click goes through ButtonClick, which calls the parent's EventCallback without
        // passing the mouse arguments on.
        builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ButtonClick));
        if (mobile)
            builder.AddComponentParameter(6, "Color", "Color.Inherit");
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(content => content.AddContent(8, ChildContent)));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void ButtonClick()
    {
       EventCallback.InvokeAsync();
    }
}
