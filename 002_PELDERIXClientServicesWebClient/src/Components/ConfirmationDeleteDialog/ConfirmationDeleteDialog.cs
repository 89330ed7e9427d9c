/*
 * Provides confirmation content that runs inside a MudBlazor dialog and takes the enclosing dialog
 * instance as a cascading parameter. It shows optional prompt text, an optional checkbox, and
 * accept and decline buttons. Accept sends an empty POST to Uri, reports the outcome in a
 * snackbar, and closes the dialog. It then invokes EventCallback, and next either
 * SecondaryEventCallback, when the checkbox is ticked and a delegate is set, or navigation to
 * PageToRedirect. Decline only cancels the dialog.
 */
using PELDERIX.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Net.Http.Json;

namespace PELDERIX.ClientServices.Web.Client.Components.ConfirmationDeleteDialog;

[Authorize(Policy = "IsEnabled")]
public class ConfirmationDeleteDialog : ComponentBase
{
    [Inject]
    private HttpClient _httpClient { get; set; } = null!;

    [Inject]
    private ISnackbar _snackbar { get; set; } = null!;

    [Inject] 
    private NavigationManager _navigationManager { get; set; } = null!;

    /// <summary>
    /// Cascaded from the enclosing MudDialog, so this component must be rendered inside a dialog
    /// for Cancel and Close to have an instance to act on.
    /// </summary>
    [CascadingParameter]
    private MudDialogInstance _mudDialog { get; set; } = null!;

    /// <summary>
    /// When null or empty, no request is sent, but the dialog still closes and the callbacks and
    /// redirect still run.
    /// </summary>
    [Parameter]
    public string Uri { get; set; } = null!;

    [Parameter]
    public string PageToRedirect { get; set; } = null!;

    [Parameter]
    public string AcceptButtonText { get; set; } = "Yes";

    [Parameter]
    public string SuccessMessage { get; set; } = "Successfully deleted!";

    [Parameter]
    public string DeclineButtonText { get; set; } = "Cancel";

    [Parameter]
    public string? PromptText { get; set; }

    [Parameter]
    public string? SecondaryPromptText { get; set; }

    /// <summary>
    /// A default EventCallback has no delegate, so HasDelegate is false and the invocation is
    /// skipped unless the parent supplies one.
    /// </summary>
    [Parameter]
    public EventCallback EventCallback { get; set; } = new EventCallback();

    [Parameter]
    public EventCallback SecondaryEventCallback { get; set; } = new EventCallback();

    private void Cancel()
    {
        _mudDialog.Cancel();
    }

    /// <summary>
    /// Bound to the checkbox, which is rendered only when SecondaryPromptText is non-empty; without
    /// it this stays false and the secondary callback never runs.
    /// </summary>
    private bool _secondaryCheckbox { get; set; }

    private async Task SubmitAsync()
    {
        if (!string.IsNullOrEmpty(Uri))
        {
            // Sends no body, and only the status code is checked. A 404 or a 500 gives the error
            // snackbar, while an exception from SendAsync ends the method before the dialog
            // closes.
            HttpResponseMessage response = await _httpClient.SendAsync(new HttpRequestMessage(HttpMethod.Post, Uri));

            if (response.IsSuccessStatusCode)
            {
                _snackbar.Add(SuccessMessage, Severity.Success);
            } else
            {
                _snackbar.Add("Something went wrong, please try again.", Severity.Error);
            }
        }

        // The dialog closes whatever the request's result, and before any callback runs.
        _mudDialog.Close();

        if (EventCallback.HasDelegate)
        {
            await EventCallback.InvokeAsync();
        }

        // The secondary callback and the redirect exclude each other. For example, a ticked
        // checkbox with no SecondaryEventCallback still navigates to PageToRedirect.
        if (_secondaryCheckbox && SecondaryEventCallback.HasDelegate)
        {
            await SecondaryEventCallback.InvokeAsync();
        }
        else if (!string.IsNullOrEmpty(PageToRedirect))
        {
            // With forceLoad and replace both false, this is client-side navigation that adds a
            // history entry.
            _navigationManager.NavigateTo(PageToRedirect, false, false);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(grid =>
        {
            // Each prompt row spans the full 12 columns, while the two buttons below share a row
            // at xs 6 each.
            if (!string.IsNullOrEmpty(PromptText))
            {
                grid.OpenComponent<MudItem>(2);
                grid.AddAttribute(3, "xs", 12);
                grid.AddAttribute(4, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudText>(5);
                    item.AddAttribute(6, "Typo", Typo.body1);
                    item.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(8, PromptText)));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }

            if (!string.IsNullOrEmpty(SecondaryPromptText))
            {
                grid.OpenComponent<MudItem>(9);
                grid.AddAttribute(10, "xs", 12);
                grid.AddAttribute(11, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<FACheckBox<bool>>(12);
                    item.AddAttribute(13, "Text", SecondaryPromptText);
                    item.AddAttribute(14, "Value", _secondaryCheckbox);
                    // Creating the callback with this as the receiver re-renders this component
                    // after the value is stored, so the checkbox reflects the new state.
                    item.AddAttribute(15, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _secondaryCheckbox = value));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }

            grid.OpenComponent<MudItem>(16);
            grid.AddAttribute(17, "xs", 6);
            grid.AddAttribute(18, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<FAButton>(19);
                item.AddAttribute(20, "Color", Color.Success);
                item.AddAttribute(21, "Href", "");
                item.AddAttribute(22, "Icon", "");
                item.AddAttribute(23, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitAsync));
                item.AddAttribute(24, "ChildContent", (RenderFragment)(button => button.AddContent(25, AcceptButtonText)));
                item.CloseComponent();
            }));
            grid.CloseComponent();
            grid.AddMarkupContent(26, "\r\n        ");

            grid.OpenComponent<MudItem>(27);
            grid.AddAttribute(28, "xs", 6);
            grid.AddAttribute(29, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<FAButton>(30);
                item.AddAttribute(31, "Color", Color.Error);
                item.AddAttribute(32, "Href", "");
                item.AddAttribute(33, "Icon", "");
                // Decline calls Cancel on the dialog and sends no request, invokes no callbacks
                // and does not navigate.
                item.AddAttribute(34, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                item.AddAttribute(35, "ChildContent", (RenderFragment)(button => button.AddContent(36, DeclineButtonText)));
                item.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
