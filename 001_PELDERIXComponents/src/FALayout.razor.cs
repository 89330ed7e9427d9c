/*
 * Code-behind for a Blazor layout component. It takes render fragments and flags for the nav bar,
 * header, footer, drawer and cookie prompt, and picks CSS classes for the page background and the
 * main content. It also builds the content shown by two error boundaries. On each parameter update
 * it calls Recover on both boundary fields, so that they show their child content again rather
 * than the last error.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace PELDERIX.Components;

public partial class FALayout
{
    [Parameter] public RenderFragment? ContentBetweenNavBarAndBody { get; set; }

    [Parameter] public RenderFragment? NavLinks { get; set; }
    [Parameter] public RenderFragment? NavLinksRight { get; set; }
    [Parameter] public RenderFragment? HeaderContent { get; set; }

    [Parameter] public RenderFragment? FooterLinksSectionLeft { get; set; }
    [Parameter] public RenderFragment? FooterLinksSectionMiddle { get; set; }
    [Parameter] public RenderFragment? FooterLinksSectionRight { get; set; }

    [Parameter] public bool ShowCookiePrompt { get; set; } = false;
    [Parameter] public bool ShowFooter { get; set; }
    [Parameter] public bool HaveSetWidth { get; set; }
    [Parameter] public string? ProjectTitle { get; set; }

    [Parameter] public RenderFragment? CustomDrawer { get; set; }

    public MudBlazor.MudTheme FACustomTheme;

    private ErrorBoundary? _errorBoundary;

    private ErrorBoundary? _errorBoundaryNotAuthorised;

    public virtual RenderFragment GetAuthorisedErrorFragment(Exception ex)
    {
        try
        {
            // Casting to HttpRequestException and unboxing StatusCode throws if ex is another
            // exception type or carries no status code, so the catch branch renders
            // FAErrorInformation without a StatusCode. For example, an HttpRequestException with
            // status 404 passes 404.
            int statusCode = (int)((HttpRequestException)ex).StatusCode!;

            return builder =>
            {
                builder.OpenComponent(0, typeof(FAErrorInformation));
                builder.AddComponentParameter(1, nameof(FAErrorInformation.StatusCode), statusCode);
                builder.CloseComponent();
            };
        }
        catch
        {
            return builder =>
            {
                builder.OpenComponent(2, typeof(FAErrorInformation));
                builder.CloseComponent();
            };
        }
    }

    public virtual RenderFragment GetUnauthorisedErrorFragment(Exception ex)
    {
        return builder =>
        {
            // Renders a div holding two white MudText lines: an apology, then "Click here to
            // reload the page", where "here" is an FALink pointing to "/".
            builder.OpenElement(0, "div");
            builder.OpenComponent(1, typeof(MudBlazor.MudText));
            builder.AddComponentParameter(2, "style", "color:white; margin-bottom:12px");
            builder.AddComponentParameter(3, nameof(MudBlazor.MudText.ChildContent),
            (RenderFragment)(
                (builder2) =>
                {
                    builder2.AddContent(0, "Sorry, an error occurred while processing your request. We have logged the error, but if the error persists please contact the dev team. ");
                }));
            builder.CloseComponent();

            builder.AddMarkupContent(4, "\r\n        ");
            builder.OpenComponent(5, typeof(MudBlazor.MudText));
            builder.AddComponentParameter(6, "style", "color:white");
            builder.AddComponentParameter(7, nameof(MudBlazor.MudText.ChildContent),
            (RenderFragment)(
                (builder2) =>
                {
                    builder2.AddContent(0, "Click ");
                    builder2.OpenComponent(1, typeof(PELDERIX.Components.FALink));
                    builder2.AddComponentParameter(2, nameof(PELDERIX.Components.FALink.Color), MudBlazor.Color.Secondary);
                    builder2.AddComponentParameter(3, nameof(PELDERIX.Components.FALink.Href), "/");
                    builder2.AddComponentParameter(4, nameof(PELDERIX.Components.FALink.LinkText), "here");
                    builder2.CloseComponent();
                    builder2.AddContent(5, " to reload the page.");
                }));
            builder.CloseComponent();
            builder.CloseElement();
        };
    }

    [Inject] public NavigationManager NavigationManager { get; set; }

    private string? _backgroundClassValue;

    protected virtual string _backgroundClass
    {
        get => _backgroundClassValue ??
            (NavigationManager.BaseUri + "Dashboard" == NavigationManager.Uri
                ? "mountains-background"
                : "mountains-background-faded");
        set => _backgroundClassValue = value;
    }

    /// <summary>
    /// Both classes keep the pb-8 padding. Only the main-content class changes when the footer is
    /// hidden.
    /// </summary>
    private string MainContentClass => ShowFooter
        ? "pb-8 main-content"
        : "pb-8 main-content-no-footer";

    /// <summary>
    /// Blazor calls OnParametersSet and then OnParametersSetAsync, so both hooks call
    /// RecoverErrorBoundary.
    /// </summary>
    protected override void OnParametersSet()
    {
        RecoverErrorBoundary();
    }

    protected override async Task OnParametersSetAsync()
    {
        RecoverErrorBoundary();
    }

    public void RecoverErrorBoundary()
    {
        // The null-conditional calls skip any boundary field that has not been assigned.
        _errorBoundary?.Recover();
        _errorBoundaryNotAuthorised?.Recover();
    }
}
