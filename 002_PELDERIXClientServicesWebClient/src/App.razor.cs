/*
 * Builds the root render tree by hand. Outside development it first renders FAApplicationInsights,
 * then a Router over this assembly. A matched route goes to AuthorizeRouteView with the shared
 * Layout, followed by FocusOnNavigate. When the route's authorization fails, anonymous users are
 * sent to the login form and signed-in users see an alert. An unmatched route renders a page title
 * and, inside the same Layout, an error panel chosen by AuthorizeView.
 */
using PELDERIX.ClientServices.Web.Client.Pages.Shared;
using PELDERIX.Components;
using PELDERIX.Components.ApplicationInsights;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client
{
    /// <summary>
    /// Requires the policy named IsEnabled to render this component. CustomAccountClaimsFactory
    /// adds an IsEnabled claim only after the claims endpoint reports the account as enabled.
    /// </summary>
    [Authorize(Policy = "IsEnabled")]
    public class App : ComponentBase
    {
        /// <summary>
        /// Used as the browser title and as the title of both error panels, so they always match.
        /// </summary>
        private const string NotFoundTitle = "Not found";
        private const string NotFoundMessage = "The action/resource you have tried to access does not exist. If the issue persists and you think this is an error, please contact us.";

        [Inject]
        private IWebAssemblyHostEnvironment Env { get; set; } = null!;

        /// <summary>
        /// Each literal number is a sequence number that must stay tied to its call's position in
        /// the code, so rendering can match frames between renders. Gaps are harmless, but a new
        /// call needs a number not already used in that builder.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Because this check comes before the Router, telemetry sits outside routing and is
            // present on every page except in development.
            if (!Env.IsDevelopment())
            {
                builder.OpenComponent<FAApplicationInsights>(0);
                builder.CloseComponent();
            }

            builder.OpenComponent<Router>(1);
            builder.AddComponentParameter(2, "AppAssembly", typeof(App).Assembly);
            // Found is a RenderFragment<RouteData>: the outer lambda receives the matched route
            // and the inner one receives the builder for that fragment.
            builder.AddAttribute(3, "Found", (RenderFragment<RouteData>)(routeData => found =>
            {
                found.OpenComponent<AuthorizeRouteView>(4);
                found.AddComponentParameter(5, "RouteData", routeData);
                found.AddComponentParameter(6, "DefaultLayout", typeof(Layout));
                found.AddAttribute(7, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized =>
                {
                    // A missing identity gives null, which is not true, so it counts as anonymous
                    // and is redirected to sign in. A signed-in user who fails the policy gets the
                    // alert text instead.
                    if (context.User.Identity?.IsAuthenticated != true)
                    {
                        notAuthorized.OpenComponent<FARedirectToLoginForm>(8);
                        notAuthorized.CloseComponent();
                        return;
                    }

                    notAuthorized.AddMarkupContent(9, "<p role=\"alert\">You are not authorized to access this resource.</p>");
                }));
                found.CloseComponent();

                // After each navigation, focus moves to the first h1 on the new page.
                found.OpenComponent<FocusOnNavigate>(11);
                found.AddComponentParameter(12, "RouteData", routeData);
                found.AddComponentParameter(13, "Selector", "h1");
                found.CloseComponent();
            }));
            // Rendered when no route matches the URL. LayoutView wraps the error in the same
            // Layout that matched pages use.
            builder.AddAttribute(14, "NotFound", (RenderFragment)(notFound =>
            {
                notFound.OpenComponent<PageTitle>(15);
                notFound.AddAttribute(16, "ChildContent", (RenderFragment)(title => title.AddContent(17, NotFoundTitle)));
                notFound.CloseComponent();

                notFound.OpenComponent<LayoutView>(19);
                notFound.AddComponentParameter(20, "Layout", typeof(Layout));
                notFound.AddAttribute(21, "ChildContent", (RenderFragment)(layout =>
                {
                    // Signed-in users see only the message. Anonymous users see it in white text,
                    // plus a link back to the root path.
                    layout.OpenComponent<AuthorizeView>(22);
                    layout.AddAttribute(23, "Authorized", (RenderFragment<AuthenticationState>)(_ => authorized =>
                    {
                        authorized.OpenComponent<FAAuthorisedViewError>(24);
                        authorized.AddComponentParameter(25, "Title", NotFoundTitle);
                        authorized.AddAttribute(26, "ChildContent", (RenderFragment)(error =>
                        {
                            error.OpenComponent<MudText>(27);
                            error.AddAttribute(28, "ChildContent", (RenderFragment)(text => text.AddContent(29, NotFoundMessage)));
                            error.CloseComponent();
                        }));
                        authorized.CloseComponent();
                    }));
                    layout.AddAttribute(30, "NotAuthorized", (RenderFragment<AuthenticationState>)(_ => unauthorized =>
                    {
                        unauthorized.OpenComponent<FAUnauthorisedViewError>(31);
                        unauthorized.AddComponentParameter(32, "Title", NotFoundTitle);
                        unauthorized.AddAttribute(33, "ChildContent", (RenderFragment)(error =>
                        {
                            error.OpenComponent<MudText>(34);
                            error.AddComponentParameter(35, "style", "color:white; margin-bottom:12px");
                            error.AddAttribute(36, "ChildContent", (RenderFragment)(text => text.AddContent(37, NotFoundMessage)));
                            error.CloseComponent();

                            error.OpenComponent<MudText>(39);
                            error.AddComponentParameter(40, "style", "color:white");
                            error.AddAttribute(41, "ChildContent", (RenderFragment)(text =>
                            {
                                text.AddContent(42, "Click ");
                                // Produces "Click here to reload the page.", with only "here"
                                // rendered as the link to "/".
                                text.OpenComponent<FALink>(43);
                                text.AddComponentParameter(44, "Color", Color.Secondary);
                                text.AddComponentParameter(45, "Href", "/");
                                text.AddComponentParameter(46, "LinkText", "here");
                                text.CloseComponent();
                                text.AddContent(47, " to reload the page.");
                            }));
                            error.CloseComponent();
                        }));
                        unauthorized.CloseComponent();
                    }));
                    layout.CloseComponent();
                }));
                notFound.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
