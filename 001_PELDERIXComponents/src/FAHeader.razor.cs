/*
 * Renders a 100px app bar with a logo linking to the site root, followed by caller-supplied header
 * content. When navigation links are supplied, it also renders a menu button, shown only on
 * extra-small screens, and a full-width temporary drawer that holds those links. The drawer's
 * state lives in three fields: OpenDrawer sets them, CloseDrawer clears them, and the drawer's
 * OpenChanged callback also writes _open. BuildRenderTree reads these fields on each render, so a
 * click handler's changes appear on the re-render that follows it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using MudBlazor;

namespace PELDERIX.Components;
public class FAHeader : ComponentBase
{
    private void Logout()
    {
        NavManager.NavigateToLogout("authentication/logout");
    }

    /// <summary>
    /// Passed to the drawer's Open parameter and written back through OpenChanged, so it tracks
    /// closes that the drawer itself reports as well as those made here.
    /// </summary>
    private bool _open;
    /// <summary>
    /// Holds the edge passed to OpenDrawer; until the first call it is the enum's default value.
    /// The only caller here passes Anchor.Top.
    /// </summary>
    private Anchor _anchor;
    /// <summary>
    /// Set to "100%" while the drawer is open and null once it is closed, so the drawer gets no
    /// explicit height in the closed state.
    /// </summary>
    private string height;
    /// <summary>
    /// Called from the menu button's OnClick. That callback is created with this component as
    /// receiver, so the component re-renders afterwards and the drawer receives Open = true.
    /// </summary>
    void OpenDrawer(Anchor anchor)
    {
        _open = true;
        _anchor = anchor;
        height = "100%";
    }

    /// <summary>
    /// Used by the close button in the drawer header; clearing height together with _open returns
    /// both drawer parameters to their closed values.
    /// </summary>
    void CloseDrawer()
    {
        _open = false;
        height = null;
    }

    /// <summary>
    /// The sequence numbers are fixed literals tied to each call's position, so Blazor can diff
    /// renders. Gaps such as 17, 24 and 48 are allowed, but a number must not be reused or change
    /// between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudAppBar>(0);
        builder.AddComponentParameter(1, "Fixed", false);
        builder.AddComponentParameter(2, "Elevation", 0);
        builder.AddComponentParameter(3, "Gutters", false);
        builder.AddComponentParameter(4, "Style", "height: 100px");
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(appBar =>
        {
            appBar.OpenComponent<MudContainer>(6);
            appBar.AddComponentParameter(7, "MaxWidth", MaxWidth.Large);
            appBar.AddComponentParameter(8, "Class", "d-flex pl-9 pr-9");
            appBar.AddComponentParameter(9, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<MudLink>(10);
                container.AddComponentParameter(11, "Href", "/");
                container.AddComponentParameter(12, "ChildContent", (RenderFragment)(link =>
                {
                    link.OpenComponent<MudImage>(13);
                    link.AddComponentParameter(14, "Height", (int?)80);
                    link.AddComponentParameter(15, "Class", "d-flex mt-8");
                    link.AddComponentParameter(16, "Src", "fa-logo-blue.png");
                    link.CloseComponent();
                }));
                container.CloseComponent();

                // A null HeaderContent adds nothing, so the bar then shows only the logo and, if
                // enabled, the menu button.
                container.AddContent(18, HeaderContent);

                // Uses the same null check as the drawer below, so the button appears only when
                // the drawer it opens is also rendered.
                if (DrawerNavigationLinks != null)
                {
                    container.OpenComponent<MudHidden>(19);
                    container.AddComponentParameter(20, "Breakpoint", Breakpoint.Xs);
                    // With Invert set, MudHidden shows its content only at the Xs breakpoint
                    // rather than hiding it there, so wider screens get no menu button.
                    container.AddComponentParameter(21, "Invert", true);
                    container.AddComponentParameter(22, "ChildContent", (RenderFragment)(hidden =>
                    {
                        hidden.OpenComponent<MudSpacer>(23);
                        hidden.CloseComponent();

                        hidden.OpenComponent<MudIconButton>(25);
                        hidden.AddComponentParameter(26, "Class", "mt-12");
                        // MudBlazor accepts raw SVG path markup as the Icon value.
                        hidden.AddComponentParameter(27, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 18h18v-2H3v2zm0-5h18v-2H3v2zm0-7v2h18V6H3z\"/>");
                        hidden.AddComponentParameter(28, "Color", Color.Inherit);
                        hidden.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenDrawer(Anchor.Top)));
                        hidden.CloseComponent();
                    }));
                    container.CloseComponent();
                }
            }));
            appBar.CloseComponent();
        }));
        builder.CloseComponent();

        if (DrawerNavigationLinks != null)
        {
            builder.OpenComponent<MudDrawer>(30);
            builder.AddComponentParameter(31, "Anchor", _anchor);
            builder.AddComponentParameter(32, "Width", "100%");
            builder.AddComponentParameter(33, "Height", height);
            builder.AddComponentParameter(34, "Elevation", 1);
            builder.AddComponentParameter(35, "Variant", DrawerVariant.Temporary);
            builder.AddComponentParameter(36, "Color", Color.Primary);
            builder.AddComponentParameter(37, "Open", _open);
            // Keeps _open in step when the temporary drawer changes its own open state. Without
            // this callback, the next render would pass a stale Open value.
            builder.AddComponentParameter(38, "OpenChanged", EventCallback.Factory.Create<bool>(this, (bool value) => _open = value));
            builder.AddComponentParameter(39, "ChildContent", (RenderFragment)(drawer =>
            {
                drawer.OpenComponent<MudDrawerHeader>(40);
                drawer.AddComponentParameter(41, "Class", "d-flex align-center");
                drawer.AddComponentParameter(42, "ChildContent", (RenderFragment)(drawerHeader =>
                {
                    drawerHeader.OpenComponent<MudText>(43);
                    drawerHeader.AddComponentParameter(44, "Typo", Typo.h6);
                    drawerHeader.AddComponentParameter(45, "Class", "d-flex");
                    drawerHeader.AddComponentParameter(46, "ChildContent", (RenderFragment)(text =>
                    {
                        // ProjectTitle may be null, in which case the header text is empty.
                        text.AddContent(47, ProjectTitle);
                    }));
                    drawerHeader.CloseComponent();

                    drawerHeader.OpenComponent<MudSpacer>(49);
                    drawerHeader.CloseComponent();

                    drawerHeader.OpenComponent<MudIconButton>(51);
                    drawerHeader.AddComponentParameter(52, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
                    drawerHeader.AddComponentParameter(53, "Color", Color.Inherit);
                    drawerHeader.AddComponentParameter(54, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CloseDrawer()));
                    drawerHeader.AddComponentParameter(55, "align-end", true);
                    drawerHeader.AddComponentParameter(56, "Class", "mr-3");
                    drawerHeader.CloseComponent();
                }));
                drawer.CloseComponent();

                drawer.OpenComponent<MudNavMenu>(58);
                drawer.AddComponentParameter(59, "Color", Color.Inherit);
                drawer.AddComponentParameter(60, "onclick", new Action(() => CloseDrawer()));
                drawer.AddComponentParameter(61, "ChildContent", (RenderFragment)(navMenu =>
                {
                    navMenu.AddContent(62, DrawerNavigationLinks);
                }));
                drawer.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Rendered inline after the logo and before the spacer, so it sits on the left side of the
    /// bar.
    /// </summary>
    [Parameter] public RenderFragment HeaderContent { get; set; }
    /// <summary>
    /// Null turns off both the menu button and the drawer; any non-null fragment turns both on and
    /// is rendered inside the drawer's MudNavMenu.
    /// </summary>
    [Parameter] public RenderFragment DrawerNavigationLinks { get; set; }
    [Parameter] public string ProjectTitle { get; set; }

    /// <summary>
    /// Supplied by dependency injection, so it is only set once Blazor has created the component.
    /// </summary>
    [Inject] NavigationManager NavManager { get; set; }
}
