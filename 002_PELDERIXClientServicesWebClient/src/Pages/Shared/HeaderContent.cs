/*
 * Builds the header controls: a MudSpacer takes up the free space so the following chip sits at
 * the end of the bar, and a MudHidden wraps a Logout chip. Clicking the chip calls Logout, which
 * starts the sign-out flow through the authentication/logout route.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Pages.Shared
{
    [Authorize(Policy = "IsEnabled")]
    public class HeaderContent : ComponentBase
    {
        [Inject] public NavigationManager NavigationManager { get; set; } = default!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudSpacer>(0);
            builder.CloseComponent();

            builder.OpenComponent<MudHidden>(2);
            builder.AddComponentParameter(3, "Breakpoint", Breakpoint.SmAndUp);
            // Invert flips MudHidden, so the chip shows at the SmAndUp breakpoint instead of being
            // hidden there.
            builder.AddComponentParameter(4, "Invert", true);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(hiddenBuilder =>
            {
                hiddenBuilder.OpenComponent<MudChip<string>>(6);
                hiddenBuilder.AddComponentParameter(7, "Class", "mt-8");
                hiddenBuilder.AddComponentParameter(8, "Style", "height:revert;background-color: transparent");
                hiddenBuilder.AddComponentParameter(9, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 7l-1.41 1.41L18.17 11H8v2h10.17l-2.58 2.58L17 17l5-5zM4 5h8V3H4c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h8v-2H4V5z\"/>");
                hiddenBuilder.AddComponentParameter(10, "Color", Color.Primary);
                // Creating the callback with this as receiver makes the component re-render after
                // the click.
                hiddenBuilder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Logout));
                hiddenBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(chipBuilder =>
                {
                    chipBuilder.AddContent(13, "Logout");
                }));
                hiddenBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void Logout()
        {
            // NavigateToLogout navigates to the given path with sign-out request state, which the
            // /authentication/{action} page hands to its RemoteAuthenticatorView as action logout.
            NavigationManager.NavigateToLogout("authentication/logout");
        }
    }
}
