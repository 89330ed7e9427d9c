/*
 * Shows a navigation entry with a set of sublinks, laid out differently by screen size. From the
 * small breakpoint up it is one menu that opens on hover, with an FALink for each sublink. On
 * extra-small screens each sublink becomes its own nav link. The dropdown as a whole is marked
 * active when the current URL matches Href; this is checked at initialisation and on each
 * LocationChanged event, and the subscription is removed on disposal.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using MudBlazor;

namespace PELDERIX.Components;

public class FANavDropdown : ComponentBase, IDisposable
{
    [Parameter]
    public RenderFragment ChildContent { get; set; }
    [Parameter]
    public string Href { get; set; }
    [Parameter]
    public string Title { get; set; }
    /// <summary>
    /// Keys are the shown texts and values the targets. Both layouts enumerate it without a null
    /// check, so it must be supplied.
    /// </summary>
    [Parameter]
    public Dictionary<string, string> DropdownLinks { get; set; }

    /// <summary>
    /// Holds "is-active" or an empty string and is appended to the desktop wrapper's class.
    /// SetActiveClass sets it, not callers.
    /// </summary>
    public string IsActive { get; set; }

    [Inject]
    private NavigationManager NavManager { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "b-ngu28ymqyj");

        // With Invert, MudHidden shows its content at the breakpoint instead of hiding it. So this
        // block appears only from Sm upward and the next one only at Xs.
        builder.OpenComponent<MudHidden>(2);
        builder.AddComponentParameter(3, "Breakpoint", Breakpoint.SmAndUp);
        builder.AddComponentParameter(4, "Invert", true);
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(desktop =>
        {
            desktop.OpenElement(6, "div");
            desktop.AddAttribute(7, "class", "nav-dropdown fa-nav-link " + IsActive);
            desktop.AddAttribute(8, "b-ngu28ymqyj");
            desktop.OpenComponent<MudMenu>(9);
            desktop.AddComponentParameter(10, "Label", Title);
            desktop.AddComponentParameter(11, "AnchorOrigin", Origin.BottomLeft);
            desktop.AddComponentParameter(12, "PopoverClass", "no-padding-list");
            desktop.AddComponentParameter(13, "ActivationEvent", MouseEvent.MouseOver);
            desktop.AddComponentParameter(14, "ChildContent", (RenderFragment)(menu =>
            {
                foreach (var link in DropdownLinks)
                {
                    menu.OpenComponent<MudMenuItem>(15);
                    menu.AddComponentParameter(16, "Class", "pa-0");
                    menu.AddComponentParameter(17, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<FALink>(18);
                        item.AddComponentParameter(19, "Class", "px-4 py-2");
                        item.AddComponentParameter(20, "Href", link.Value);
                        item.AddComponentParameter(21, "LinkText", link.Key);
                        item.CloseComponent();
                    }));
                    menu.CloseComponent();
                }
            }));
            desktop.CloseComponent();
            desktop.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudHidden>(23);
        builder.AddComponentParameter(24, "Breakpoint", Breakpoint.Xs);
        builder.AddComponentParameter(25, "Invert", true);
        builder.AddComponentParameter(26, "ChildContent", (RenderFragment)(mobile =>
        {
            foreach (var link in DropdownLinks)
            {
                mobile.OpenElement(27, "div");
                // Each mobile link is active on its own when its absolute URL equals the current
                // one exactly. A query string or a different letter case stops the match, unlike
                // the dropdown-wide check.
                mobile.AddAttribute(28, "class", "fa-nav-link-mobile " + (NavManager.ToAbsoluteUri(link.Value).AbsoluteUri == NavManager.Uri ? "is-active" : ""));
                mobile.AddAttribute(29, "b-ngu28ymqyj");
                mobile.OpenComponent<MudNavLink>(30);
                mobile.AddComponentParameter(31, "Color", "Color.Inherit");
                mobile.AddComponentParameter(32, "Href", link.Value);
                mobile.AddComponentParameter(33, "ChildContent", (RenderFragment)(navLink =>
                {
                    // The text is Title, a space, then the key: Title "Reports" with key "Monthly"
                    // gives "Reports Monthly".
                    navLink.AddContent(34, Title);
                    navLink.AddContent(35, " ");
                    navLink.AddContent(36, link.Key);
                }));
                mobile.CloseComponent();
                mobile.CloseElement();
            }
        }));
        builder.CloseComponent();

        builder.CloseElement();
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

    private void SetActiveClass()
    {
        var uri = NavManager.Uri;
        var expectedUri = NavManager.ToAbsoluteUri(Href).AbsoluteUri;
        if (uri.Split("/").Length > 4)
        {
            uri = NavManager.BaseUri + uri.Split("/")[3]; // Remove the id at the end if needed
        }

        IsActive = (uri.ToLower() == expectedUri.ToLower()) ? "is-active" : "";
    }

    /// <summary>
    /// Without this, the NavigationManager's event keeps a reference to the disposed component and
    /// keeps calling its handler.
    /// </summary>
    public void Dispose()
    {
        NavManager.LocationChanged -= HandleLocationChanged;
    }
}
