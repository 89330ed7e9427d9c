/*
 * Renders one navigation link twice: one copy for the small breakpoint and up, one for extra-small
 * screens. Both wrap MudNavLink around the caller's ChildContent and share one is-active class.
 * That class is worked out at initialisation and again on each LocationChanged event, which also
 * triggers a re-render. The handler is detached on disposal.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using MudBlazor;

namespace PELDERIX.Components;

public class FANavLink : ComponentBase, IDisposable
{
    [Parameter]
    public RenderFragment ChildContent { get; set; }
    [Parameter]
    public string Href { get; set; }
    /// <summary>
    /// Shared by both copies, so the desktop and mobile links are marked active together.
    /// </summary>
    public string IsActive { get; set; }

    [Inject]
    private NavigationManager NavManager { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudHidden>(0);
        builder.AddComponentParameter(1, "Breakpoint", Breakpoint.SmAndUp);
        builder.AddComponentParameter(2, "Invert", true);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(desktop =>
        {
            desktop.OpenElement(4, "div");
            desktop.AddAttribute(5, "class", "fa-nav-link " + IsActive);
            desktop.AddAttribute(6, "b-x4neagrkmg");
            desktop.OpenComponent<MudNavLink>(7);
            desktop.AddComponentParameter(8, "Href", Href);
            desktop.AddComponentParameter(9, "ChildContent", (RenderFragment)(navLink => navLink.AddContent(10, ChildContent)));
            desktop.CloseComponent();
            desktop.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudHidden>(12);
        builder.AddComponentParameter(13, "Breakpoint", Breakpoint.Xs);
        builder.AddComponentParameter(14, "Invert", true);
        builder.AddComponentParameter(15, "ChildContent", (RenderFragment)(mobile =>
        {
            mobile.OpenElement(16, "div");
            mobile.AddAttribute(17, "class", "fa-nav-link-mobile " + IsActive);
            mobile.AddAttribute(18, "b-x4neagrkmg");
            mobile.OpenComponent<MudNavLink>(19);
            mobile.AddComponentParameter(20, "Color", "Color.Inherit");
            mobile.AddComponentParameter(21, "Href", Href);
            mobile.AddComponentParameter(22, "ChildContent", (RenderFragment)(navLink => navLink.AddContent(23, ChildContent)));
            mobile.CloseComponent();
            mobile.CloseElement();
        }));
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        SetActiveClass();
        NavManager.LocationChanged += HandleLocationChanged;
    }

    private void HandleLocationChanged(object sender, LocationChangedEventArgs e)
    {
        SetActiveClass();
        StateHasChanged();
    }

    /// <summary>
    /// Apart from the Clients case below, this matches the same way as
    /// FANavDropdown.SetActiveClass, cutting URLs with more than four "/" parts back to BaseUri
    /// plus the first segment.
    /// </summary>
    private void SetActiveClass()
    {
        var uri = NavManager.Uri;
        var expectedUri = NavManager.ToAbsoluteUri(Href).AbsoluteUri;
        if (uri.Split("/").Length > 4)
        {
            uri = NavManager.BaseUri + uri.Split("/")[3]; // Remove the id at the end if needed
        }
        // This is hacky.  The clients part of the url is optional, so sometimes we need to account for it going missing. e.g. /Timings
        IsActive = (uri.ToLower() == expectedUri.ToLower() || (expectedUri.Split("/")[3] == "Clients" && NavManager.Uri.Split("/")[3] == "")) ? "is-active" : "";

    }

    /// <summary>
    /// Detaches the handler so the NavigationManager stops calling SetActiveClass and
    /// StateHasChanged on this disposed component.
    /// </summary>
    public void Dispose()
    {
        NavManager.LocationChanged -= HandleLocationChanged;
    }
}
