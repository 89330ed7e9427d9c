/*
 * Shows the /myaccount page as a set of role-gated cards inside an outer AuthorizeView, so nothing
 * renders for an unauthorized user. BuildRoleCard nests a second AuthorizeView filtered by a role
 * name around an FACard with a title and a markup message; a user holding several of the listed
 * roles sees one card per role, in call order.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using PELDERIX.Components;

namespace PELDERIX.ClientServices.Web.Client.Pages
{
    [Authorize(Policy = "IsEnabled")]
    [Route("/myaccount")]
    public class MyAccount : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeView>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment<AuthenticationState>)(context => viewBuilder =>
            {
                // Each BuildRoleCard call uses sequence numbers from its base to base plus 8, so
                // starts spaced by 10 (2, 12, 22, 32) never overlap.
                BuildRoleCard(viewBuilder, 2, "Edit Own", "Staff", "<p>You are seeing this if you have a editown role.</p>");
                BuildRoleCard(viewBuilder, 12, "View Own", "Staff", "<p>You are seeing this if you have a viewown role.</p>");
                BuildRoleCard(viewBuilder, 22, "Admin", "Staff", "<p>You are seeing this if you have a admin role.</p>");
                BuildRoleCard(viewBuilder, 32, "Super Admin", "Dev team", "<p>You are seeing this if you have a super admin role.</p>");
            }));
            builder.CloseComponent();
        }

        private static void BuildRoleCard(RenderTreeBuilder builder, int sequence, string roles, string title, string message)
        {
            builder.OpenComponent<AuthorizeView>(sequence);
            // AuthorizeView shows its ChildContent only when the user is in the role named here,
            // for example "Super Admin".
            builder.AddComponentParameter(sequence + 1, "Roles", roles);
            builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment<AuthenticationState>)(roleContext => cardBuilder =>
            {
                cardBuilder.OpenComponent<FACard>(sequence + 3);
                cardBuilder.AddComponentParameter(sequence + 4, "Title", title);
                cardBuilder.AddAttribute(sequence + 5, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<MudCardContent>(sequence + 6);
                    contentBuilder.AddAttribute(sequence + 7, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        // AddMarkupContent inserts the message as raw HTML, so its tags render
                        // rather than being escaped.
                        textBuilder.AddMarkupContent(sequence + 8, message);
                    }));
                    contentBuilder.CloseComponent();
                }));
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
