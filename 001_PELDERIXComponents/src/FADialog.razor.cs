/*
 * Wraps a MudDialog in an ErrorBoundary, so an exception thrown while the dialog renders shows an
 * error panel in place of the dialog. A style block for the dialog title bar and close button is
 * added after it. The title comes from the cascaded MudDialogInstance, and the content and actions
 * fragments pass straight through. Caught errors are split by type: an HttpRequestException goes
 * to GetAuthorisedErrorFragment, which hands its status code to FAErrorInformation, and any other
 * exception gets a fixed message with a link to the root path. The boundary reference is captured
 * while rendering, and Recover runs on each parameter update, so new parameters from the parent
 * clear a shown error.
 */
using System.Net.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Microsoft.AspNetCore.Components.Web;

namespace PELDERIX.Components;

public class FADialog : ComponentBase
{
    /// <summary>
    /// The raw style markup uses global MudBlazor class selectors, so it applies to any matching
    /// dialog element on the page while this component is rendered.
    /// </summary>
    private const string DialogStyle =
        "<style>\r\n" +
        "    .mud-dialog-title {\r\n" +
        "        background-color: #003f72;\r\n" +
        "        color: #ffffff;\r\n" +
        "    }\r\n\r\n" +
        "    .mud-dialog .mud-button-close {\r\n" +
        "        color: #ffffff;\r\n" +
        "        padding: 6px;\r\n" +
        "    }\r\n" +
        "</style>";

    /// <summary>
    /// This stays null until the first render completes, so a recovery attempted before then does
    /// nothing.
    /// </summary>
    private ErrorBoundary? _errorBoundary;

    /// <summary>
    /// The dialog host must cascade this, because the title fragment reads its Title without a null
    /// check.
    /// </summary>
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; }
    [Parameter] public RenderFragment? DialogContent { get; set; }
    [Parameter] public RenderFragment? DialogActions { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.OpenComponent<ErrorBoundary>(1);
        // The dialog is the boundary's child content, so exceptions from the caller's
        // DialogContent or DialogActions are caught here.
        builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderDialog);
        // The boundary passes in the caught exception, and the fragment chosen for it is placed
        // inside a MudContainer.
        builder.AddAttribute(3, "ErrorContent", (RenderFragment<Exception>)(error => errorBuilder =>
        {
            errorBuilder.OpenComponent<MudContainer>(0);
            errorBuilder.AddAttribute(1, "ChildContent", (RenderFragment)(containerBuilder =>
            {
                containerBuilder.AddContent(0, GetErrorFragment(error));
            }));
            errorBuilder.CloseComponent();
        }));
        // This keeps the boundary instance so that RecoverErrorBoundary can reset it later.
        builder.AddComponentReferenceCapture(4, component => _errorBoundary = (ErrorBoundary)component);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(5, DialogStyle);
    }

    private void RenderDialog(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddAttribute(1, "DialogContent", DialogContent);
        builder.AddAttribute(2, "DialogActions", DialogActions);
        builder.AddAttribute(3, "TitleContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.OpenComponent<MudText>(0);
            titleBuilder.AddAttribute(1, "Typo", Typo.subtitle2);
            titleBuilder.AddAttribute(2, "Style", "font-weight: 600; text-transform: uppercase;");
            titleBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(textBuilder =>
            {
                textBuilder.AddContent(0, MudDialog.Title);
            }));
            titleBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Recover clears the boundary's error state, so the dialog content is tried again with the new
    /// parameters.
    /// </summary>
    protected override void OnParametersSet()
    {
        RecoverErrorBoundary();
    }

    protected async override Task OnParametersSetAsync()
    {
        RecoverErrorBoundary();
    }

    private void RecoverErrorBoundary()
    {
        _errorBoundary?.Recover();
    }

    private RenderFragment GetErrorFragment(Exception ex)
    {
        // Only HttpRequestException and its subclasses reach the status-code view, and every other
        // exception gets the generic message.
        return ex is HttpRequestException e ? GetAuthorisedErrorFragment(e) : GetUnauthorisedErrorFragment(ex);
    }

    public virtual RenderFragment GetAuthorisedErrorFragment(HttpRequestException ex)
    {
        try
        {
            // If the status code is set, for example 404, the fragment passes 404. If it is null,
            // the cast throws, and the catch returns FAErrorInformation with no StatusCode.
            var statusCode = (int)ex.StatusCode!;
            return __builder =>
            {
                __builder.OpenComponent<FAErrorInformation>(0);
                __builder.AddAttribute(1, "StatusCode", (int?)statusCode);
                __builder.CloseComponent();
            };
        }
        catch
        {
            return __builder =>
            {
                __builder.OpenComponent<FAErrorInformation>(0);
                __builder.CloseComponent();
            };
        }
    }

    /// <summary>
    /// This shows a fixed apology and a link to the root path, and the exception's details are not
    /// shown.
    /// </summary>
    public virtual RenderFragment GetUnauthorisedErrorFragment(Exception ex)
    {
        return __builder =>
                {
                    __builder.OpenElement(0, "div");
                    __builder.OpenComponent<MudText>(1);
                    __builder.AddAttribute(2, "style", "color:red; margin-bottom:12px");
                    __builder.AddAttribute(3, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddContent(0, "Sorry, an error occurred while processing your request. We have logged the error, but if the error persists, please contact the dev team.");
                    }));
                    __builder.CloseComponent();
                    __builder.OpenComponent<MudText>(4);
                    __builder.AddAttribute(5, "style", "color:red");
                    __builder.AddAttribute(6, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddContent(0, "Click ");
                        textBuilder.OpenComponent<FALink>(1);
                        textBuilder.AddAttribute(2, "Color", MudBlazor.Color.Secondary);
                        textBuilder.AddAttribute(3, "Style", "text-decoration: underline;");
                        textBuilder.AddAttribute(4, "Href", "/");
                        textBuilder.AddAttribute(5, "LinkText", "here");
                        textBuilder.CloseComponent();
                        textBuilder.AddContent(6, " to reload the page.");
                    }));
                    __builder.CloseComponent();
                    __builder.CloseElement();
                };
    }
}
