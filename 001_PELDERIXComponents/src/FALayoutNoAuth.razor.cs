/*
 * Lays out a page with no sign-in check. It first registers the MudBlazor theme, dialog, snackbar
 * and popover providers. It then builds a MudLayout holding a header, an optional nav bar,
 * optional extra content and drawer, the routed body inside an error boundary, and an optional
 * footer. Callers fill these regions through RenderFragment parameters and use flags to toggle the
 * footer, the cookie prompt and the width cap. Each time parameters are set, such as when the
 * routed Body changes, the captured error boundary is recovered so an earlier page's error view is
 * cleared.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Text.Json;

namespace PELDERIX.Components;

public class FALayoutNoAuth : LayoutComponentBase
{
    /// <summary>
    /// Filled by the reference capture in BuildRenderTree once the boundary has rendered, and null
    /// before that, which RecoverErrorBoundary tolerates.
    /// </summary>
    private ErrorBoundary _errorBoundary;
    /// <summary>
    /// RecoverErrorBoundary calls Recover on this only while it holds a reference; with null the
    /// call does nothing.
    /// </summary>
    private ErrorBoundary _errorBoundaryNotAuthorised;
    /// <summary>
    /// Passed to MudThemeProvider on every render, so a new value takes effect on the layout's next
    /// render.
    /// </summary>
    public MudTheme FACustomTheme;

    protected virtual string _backgroundClass
    {
        get
        {
            if (this.NavigationManager.BaseUri + "Dashboard" == this.NavigationManager.Uri)
            {
                return "mountains-background";
            }
            else
            {
                return "mountains-background-faded";
            }
        }
        set { _backgroundClass = value; }
    }
    /// <summary>
    /// Between the nav bar and the body (above the error boundary)
    /// </summary>
    [Parameter]
    public RenderFragment ContentBetweenNavBarAndBody { get; set; }

    /// <summary>
    /// This corresponds to the left hand side of the Nav Bar <see cref="MudDrawer" />
    /// The naming is a bit confusing because it's the "header" which has links in the designs.
    /// </summary>
    [Parameter]
    public RenderFragment NavLinks { get; set; }

    /// <summary>
    /// This corresponds to the right hand side of the Nav Bar <see cref="MudDrawer" />
    /// The naming is a bit confusing because it's the "header" which has links in the designs.
    /// </summary>
    [Parameter]
    public RenderFragment NavLinksRight { get; set; }


    [Parameter]
    public RenderFragment HeaderContent { get; set; }

    [Parameter]
    public RenderFragment FooterLinksSectionLeft { get; set; }
    [Parameter]
    public RenderFragment FooterLinksSectionMiddle { get; set; }
    [Parameter]
    public RenderFragment FooterLinksSectionRight { get; set; }
    [Parameter]
    public bool ShowCookiePrompt { get; set; }
    [Parameter]
    public bool ShowFooter { get; set; }
    [Parameter]
    public bool HaveSetWidth { get; set; }

    [Parameter]
    public string ProjectTitle { get; set; }

    [Parameter]
    public RenderFragment CustomDrawer { get; set; }

    /// <summary>
    /// Picks the main content's class from ShowFooter. Both the normal body and the error content
    /// use it, so spacing stays the same when an error is shown.
    /// </summary>
    private string MainContentClass
    {
        get
        {
            if (!ShowFooter)
            {
                return $"pb-8 main-content-no-footer";
            }
            else
            {
                return $"pb-8 main-content";
            }
        }
    }
    [Inject]
    public NavigationManager NavigationManager { get; set; }

    /// <summary>
    /// Sequence numbers are fixed literals so Blazor's diff can match frames between renders. Keep
    /// each one unique and constant when editing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // Valueless Blazor CSS isolation attribute; the footer element repeats the same one so
        // rules scoped with it reach both.
        builder.AddAttribute(1, "b-7q7ht0exnq");

        builder.OpenComponent<MudThemeProvider>(2);
        builder.AddComponentParameter(3, "Theme", FACustomTheme);
        builder.CloseComponent();

        // App-wide dialog defaults: full width up to the Small size, with a close button. Neither
        // a backdrop click nor the Escape key closes a dialog.
        builder.OpenComponent<MudDialogProvider>(5);
        builder.AddComponentParameter(6, "FullWidth", (bool?)true);
        builder.AddComponentParameter(7, "MaxWidth", (MaxWidth?)MaxWidth.Small);
        builder.AddComponentParameter(8, "CloseButton", (bool?)true);
        builder.AddComponentParameter(9, "BackdropClick", (bool?)false);
        builder.AddComponentParameter(10, "NoHeader", (bool?)false);
        builder.AddComponentParameter(11, "Position", (DialogPosition?)DialogPosition.Center);
        builder.AddComponentParameter(12, "CloseOnEscapeKey", (bool?)false);
        builder.CloseComponent();

        builder.OpenComponent<MudSnackbarProvider>(14);
        builder.CloseComponent();

        builder.OpenComponent<MudPopoverProvider>(15);
        builder.CloseComponent();

        builder.OpenComponent<MudLayout>(16);
        // The background class is worked out again on each render, so it follows navigation only
        // when the layout re-renders.
        builder.AddComponentParameter(17, "Class", "footer-parent " + _backgroundClass);
        builder.AddAttribute(18, "ChildContent", (RenderFragment)(layout =>
        {
            layout.OpenComponent<FAHeader>(19);
            layout.AddComponentParameter(20, "ProjectTitle", ProjectTitle);
            layout.AddComponentParameter(21, "HeaderContent", (RenderFragment)(header => header.AddContent(22, HeaderContent)));
            // The header drawer gets the left and right links together, in that order, whether or
            // not the nav bar below is shown.
            layout.AddComponentParameter(23, "DrawerNavigationLinks", (RenderFragment)(drawer =>
            {
                drawer.AddContent(24, NavLinks);
                drawer.AddContent(26, NavLinksRight);
            }));
            layout.CloseComponent();

            // The nav bar depends only on NavLinks, so NavLinksRight set on its own appears in the
            // header drawer but not in a nav bar.
            if (NavLinks != null)
            {
                layout.OpenComponent<FANavBar>(27);
                layout.AddComponentParameter(28, "NavLinks", (RenderFragment)(nav => nav.AddContent(29, NavLinks)));
                layout.AddComponentParameter(30, "NavLinksRight", (RenderFragment)(nav => nav.AddContent(31, NavLinksRight)));
                layout.CloseComponent();
            }

            if (ContentBetweenNavBarAndBody != null)
            {
                layout.AddContent(32, ContentBetweenNavBarAndBody);
            }

            if (CustomDrawer != null)
            {
                layout.AddContent(33, CustomDrawer);
            }

            // Only the main content sits inside this boundary, so an exception in the header, nav
            // bar or footer is not caught by it.
            layout.OpenComponent<ErrorBoundary>(34);
            layout.AddComponentParameter(35, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudMainContent>(36);
                content.AddComponentParameter(37, "Class", MainContentClass);
                content.AddComponentParameter(38, "ChildContent", (RenderFragment)(main =>
                {
                    main.OpenComponent<MudContainer>(39);
                    // HaveSetWidth true caps the container at MudBlazor's Large width; false
                    // passes MaxWidth.False, which leaves it uncapped.
                    main.AddComponentParameter(40, "MaxWidth", HaveSetWidth ? MaxWidth.Large : MaxWidth.False);
                    main.AddComponentParameter(41, "Class", "pl-9 pr-9");
                    main.AddComponentParameter(42, "ChildContent", (RenderFragment)(container => container.AddContent(43, Body)));
                    main.CloseComponent();

                    main.OpenComponent<FACookiePrompt>(45);
                    main.AddComponentParameter(46, "ShowCookiePrompt", ShowCookiePrompt);
                    main.CloseComponent();
                }));
                content.CloseComponent();
            }));
            // On error the body is replaced by an empty padded container with the same width and
            // class, and the exception is not shown. Here the cookie prompt sits after
            // MudMainContent, not inside it as in the normal path.
            layout.AddComponentParameter(47, "ErrorContent", (RenderFragment<Exception>)(error => errorContent =>
            {
                errorContent.OpenComponent<MudMainContent>(48);
                errorContent.AddComponentParameter(49, "Class", MainContentClass);
                errorContent.AddComponentParameter(50, "ChildContent", (RenderFragment)(main =>
                {
                    main.OpenComponent<MudContainer>(51);
                    main.AddComponentParameter(52, "MaxWidth", HaveSetWidth ? MaxWidth.Large : MaxWidth.False);
                    main.AddComponentParameter(53, "Class", "pl-9 pr-9");
                    main.CloseComponent();
                }));
                errorContent.CloseComponent();

                errorContent.OpenComponent<FACookiePrompt>(55);
                errorContent.AddComponentParameter(56, "ShowCookiePrompt", ShowCookiePrompt);
                errorContent.CloseComponent();
            }));
            // Stores the boundary instance so RecoverErrorBoundary can reset it later.
            layout.AddComponentReferenceCapture(57, value => _errorBoundary = (ErrorBoundary)value);
            layout.CloseComponent();

            // This flag also switches MainContentClass, so the footer and the content spacing
            // change together.
            if (ShowFooter)
            {
                layout.OpenElement(58, "footer");
                layout.AddAttribute(59, "b-7q7ht0exnq");
                layout.OpenComponent<FAFooter>(60);
                layout.AddComponentParameter(61, "FooterLinksSectionLeft", (RenderFragment)(footer => footer.AddContent(62, FooterLinksSectionLeft)));
                layout.AddComponentParameter(63, "FooterLinksSectionMiddle", (RenderFragment)(footer => footer.AddContent(64, FooterLinksSectionMiddle)));
                layout.AddComponentParameter(65, "FooterLinksSectionRight", (RenderFragment)(footer => footer.AddContent(66, FooterLinksSectionRight)));
                layout.CloseComponent();
                layout.CloseElement();
            }
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Recovering on each parameter set clears the error view when the layout gets a new Body, for
    /// example after navigating away from a page that threw. Recover does nothing on a boundary
    /// that holds no error.
    /// </summary>
    protected override void OnParametersSet()
    {
        RecoverErrorBoundary();
    }
    /// <summary>
    /// Runs after OnParametersSet in the same cycle, so the second Recover finds no error left to
    /// clear.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        RecoverErrorBoundary();
    }
    /// <summary>
    /// Public so a host can reset the boundaries itself; each reference is null-checked, so calling
    /// it before the first render does nothing.
    /// </summary>
    public void RecoverErrorBoundary()
    {
        this._errorBoundary?.Recover();
        this._errorBoundaryNotAuthorised?.Recover();
    }
}
