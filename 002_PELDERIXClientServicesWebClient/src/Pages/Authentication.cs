/*
 * Renders the /authentication/{action} page inside an ErrorBoundary. When the action is
 * "login-form" it shows the FALoginForm component; for any other action it hands the action to
 * RemoteAuthenticatorView, which runs the sign-in or sign-out step and shows the logged-out and
 * logging-in messages built here. An exception thrown while rendering the boundary's content is
 * turned into an FAErrorInformation view by GetErrorFragment, with the HTTP status code when one
 * can be read.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using MudBlazor;
using PELDERIX.Components;

namespace PELDERIX.ClientServices.Web.Client.Pages
{
    /// <summary>
    /// AllowAnonymous lets signed-out users reach this page, which the login and logout flows need
    /// even though the IsEnabled policy attribute is also present.
    /// </summary>
    [Authorize(Policy = "IsEnabled")]
    [AllowAnonymous]
    [Microsoft.AspNetCore.Components.Route("/authentication/{action}")]
    public class Authentication : ComponentBase
    {
        [Parameter] public string? Action { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ErrorBoundary>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(boundaryBuilder =>
            {
                // Sequence numbers 2 and 3 differ between the two branches so Blazor's diff treats
                // a switch between the login form and the authenticator view as different
                // components.
                if (Action == "login-form")
                {
                    boundaryBuilder.OpenComponent<FALoginForm>(2);
                    boundaryBuilder.CloseComponent();
                    return;
                }

                boundaryBuilder.OpenComponent<RemoteAuthenticatorView>(3);
                boundaryBuilder.AddComponentParameter(4, "Action", Action);
                boundaryBuilder.AddAttribute(5, "LogOutSucceeded", (RenderFragment)(logoutBuilder =>
                {
                    logoutBuilder.OpenComponent<MudText>(6);
                    logoutBuilder.AddComponentParameter(7, "Align", Align.Center);
                    logoutBuilder.AddComponentParameter(8, "Style", "color:white");
                    logoutBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddContent(10, "You have successfully logged out. Click ");
                        textBuilder.OpenComponent<FALink>(11);
                        textBuilder.AddComponentParameter(12, "Colour", "Color.Secondary");
                        // This link targets this same page with action login-form, so clicking it
                        // renders FALoginForm through the branch above.
                        textBuilder.AddComponentParameter(13, "Href", "/authentication/login-form");
                        textBuilder.AddComponentParameter(14, "LinkText", "here");
                        textBuilder.CloseComponent();
                        textBuilder.AddContent(15, " if you'd like to log in again.");
                    }));
                    logoutBuilder.CloseComponent();
                }));
                boundaryBuilder.AddAttribute(16, "CompletingLoggingIn", (RenderFragment)(loginBuilder =>
                {
                    loginBuilder.OpenComponent<MudText>(17);
                    loginBuilder.AddComponentParameter(18, "Align", Align.Center);
                    loginBuilder.AddComponentParameter(19, "Style", "color:white");
                    loginBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddContent(21, "Please wait. You are being logged in...");
                    }));
                    loginBuilder.CloseComponent();
                }));
                boundaryBuilder.CloseComponent();
            }));
            // ErrorContent receives the caught exception; the ErrorBoundary shows this instead of
            // ChildContent once an error occurs.
            builder.AddAttribute(22, "ErrorContent", (RenderFragment<Exception>)(error => errorBuilder =>
            {
                errorBuilder.AddContent(23, GetErrorFragment(error));
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Reads the status code before building the fragment, so a failed cast throws here and
        /// lands in the catch. Example: an HttpRequestException with StatusCode 404 gives
        /// FAErrorInformation with StatusCode 404.
        /// </summary>
        public virtual RenderFragment GetErrorFragment(Exception ex)
        {
            try
            {
                // Throws if ex is not an HttpRequestException, or if its StatusCode is null, since
                // converting an empty nullable to int fails.
                var statusCode = (int)((HttpRequestException)ex).StatusCode!;
                return errorBuilder =>
                {
                    errorBuilder.OpenComponent<FAErrorInformation>(24);
                    errorBuilder.AddComponentParameter(25, "AltStyling", true);
                    errorBuilder.AddComponentParameter(26, "StatusCode", (int?)statusCode);
                    errorBuilder.CloseComponent();
                };
            } catch
            {
                // Fallback for any other exception: the same error view with AltStyling but no
                // status code.
                return errorBuilder =>
                {
                    errorBuilder.OpenComponent<FAErrorInformation>(27);
                    errorBuilder.AddComponentParameter(28, "AltStyling", true);
                    errorBuilder.CloseComponent();
                };
            }
        }
    }
}
