/*
 * Renders a mail-to icon link for a contact list. The link string is built once at initialisation
 * by the injected IMailTo from AuthClient, ContactListId and Subject. It is then set as Href on an
 * inner MudLink that wraps an FAIcon, and the styling parameters inherited from MudLink are
 * forwarded to that inner link.
 */
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System.Threading.Tasks;

namespace PELDERIX.ClientServices.Web.Client.Components.Generic
{
    [Authorize(Policy = "IsEnabled")]
    public class EmailToIcon : MudLink
    {
        [Inject] private AuthClient authClient { get; set; }
        [Inject] private IMailTo mailTo { get; set; }

        [Parameter] public string Subject { get; set; }
        [Parameter] public int ContactListId { get; set; }
        /// <summary>
        /// Defaults give a large icon that turns Secondary on hover.
        /// </summary>
        [Parameter] public Size Size { get; set; } = Size.Large;
        [Parameter] public Color HoverColor { get; set; } = Color.Secondary;

        public string href;

        /// <summary>
        /// Runs only once, so later changes to ContactListId or Subject do not rebuild href; until
        /// the await completes, renders use a null href.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            href = await mailTo.GetMailToString(authClient, ContactListId, Subject);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudLink>(0);
            builder.AddAttribute(1, "Href", href);
            builder.AddAttribute(2, "Class", Class);
            // Color goes to both the link and the icon, while HoverColor goes only to the icon.
            builder.AddAttribute(3, "Color", Color);
            builder.AddAttribute(4, "Disabled", Disabled);
            builder.AddAttribute(5, "Style", Style);
            builder.AddAttribute(6, "Target", Target);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(iconBuilder =>
            {
                iconBuilder.OpenComponent<FAIcon>(8);
                iconBuilder.AddAttribute(9, "Class", "pr-2");
                iconBuilder.AddAttribute(10, "Size", Size);
                iconBuilder.AddAttribute(11, "Style", "cursor:pointer;");
                iconBuilder.AddAttribute(12, "HoverColor", HoverColor);
                iconBuilder.AddAttribute(13, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 4H4c-1.1 0-1.99.9-1.99 2L2 18c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V6c0-1.1-.9-2-2-2zm0 4l-8 5-8-5V6l8 5 8-5v2z\"/>");
                iconBuilder.AddAttribute(14, "Color", Color);
                iconBuilder.AddAttribute(15, "Title", "Email contact list");
                iconBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
