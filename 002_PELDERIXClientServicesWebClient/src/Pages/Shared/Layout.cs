/*
 * Configures the shared FALayout for the client services site and picks the Manage dropdown links
 * from the signed-in user's admin level. OnInitializedAsync sets the nav links fragment, the title
 * and the header component, and hides the footer and cookie prompt. OnParametersSetAsync then
 * reads the cascaded authentication state and, for an authenticated user, sets the two admin flags
 * from ICurrentUserService. GetNavLinks returns a fragment that reads those flags each time it
 * renders, so flags set after initialization still take effect.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using PELDERIX.Components;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;

namespace PELDERIX.ClientServices.Web.Client.Pages.Shared
{
    [Authorize(Policy = "IsEnabled")]
    [Authorize]
    public class Layout : FALayout
    {
        /// <summary>
        /// Cascaded by an ancestor; it is null when none is provided, which OnParametersSetAsync
        /// checks before awaiting.
        /// </summary>
        [CascadingParameter] private Task<AuthenticationState>? authenticationState { get; set; }

        [Inject] private ICurrentUserService? _currentUser { get; set; }
        [Inject] private AuthClient? _authClient { get; set; }
        [Inject] private IJSRuntime? JSRuntime { get; set; }
        [Inject] private NavigationManager? NavManager { get; set; }

        List<FANavLinkDetail> FANavLinkDetails = new()
        { 
            new FANavLinkDetail("/Clients", "Clients"),
            new FANavLinkDetail("/Schemes", "Schemes"),
            new FANavLinkDetail("/employers", "Employers"),
            new FANavLinkDetail("/Contacts", "Contacts"),
            new FANavLinkDetail("/reporting", "Reporting")
        };

        Dictionary<string, string> superAdminDropdownLinks = new()
        {
            { "Services", "/manage/services" },
            { "Users", "/manage/users" },
            { "Roles", "/manage/roles" }
        };

        Dictionary<string, string> staffDropdownLinks = new()
        {
            { "Services", "/manage/services" },
            { "Users", "/manage/users" }
        };

        Dictionary<string, string> restrictedDropdownLinks = new()
        {
            { "Services", "/manage/services" }
        };

        /// <summary>
        /// Both start false and are set only for an authenticated user in OnParametersSetAsync;
        /// GetNavLinks reads them at render time.
        /// </summary>
        bool IsSuperAdmin = false;
        bool IsAtLeastAdmin = false;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Only stores the fragment; the dropdown choice inside it runs on each render, not
            // now.
            NavLinks = GetNavLinks();
            ProjectTitle = "Client Services";
            ShowFooter = false;
            ShowCookiePrompt = false;
            HeaderContent = headerBuilder =>
            {
                headerBuilder.OpenComponent<HeaderContent>(0);
                headerBuilder.CloseComponent();
            };
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            if (authenticationState != null)
            {
                // The ?. guards cover a task that yields null state and a user without an
                // identity.
                var user = (await authenticationState)?.User;
                if (user?.Identity != null && user.Identity.IsAuthenticated)
                {
                    IsSuperAdmin = _currentUser!.IsSuperAdmin();
                    IsAtLeastAdmin = _currentUser!.IsAtLeastAdmin();
                }
            }
        }

        private RenderFragment GetNavLinks()
        {
            return builder =>
            {
                // Super admin wins over admin, which wins over the restricted default. Example:
                // IsAtLeastAdmin true and IsSuperAdmin false give Services and Users; both true
                // give Services, Users and Roles.
                var dropdownLinks = restrictedDropdownLinks;
                if (IsAtLeastAdmin)
                {
                    dropdownLinks = staffDropdownLinks;
                }
                if (IsSuperAdmin)
                {
                    dropdownLinks = superAdminDropdownLinks;
                }

                foreach (var navLink in FANavLinkDetails)
                {
                    // Each entry becomes an FANavLink whose ChildContent writes its link text.
                    builder.OpenComponent(0, typeof(FANavLink));
                    builder.AddAttribute(1, "Href", navLink.Href);
                    builder.AddAttribute(2, "ChildContent", navLink.ChildContent);
                    builder.CloseComponent();
                }

                builder.OpenComponent(0, typeof(FANavDropdown));
                builder.AddAttribute(1, "Href", "/manage");
                builder.AddAttribute(2, "Title", "Manage");
                builder.AddAttribute(3, "DropdownLinks", dropdownLinks);
                builder.CloseComponent();
            };
        }

        /// <summary>
        /// Pairs a route with link text and exposes a fragment that renders that text, used as
        /// FANavLink content.
        /// </summary>
        class FANavLinkDetail
        {
            public FANavLinkDetail(string href, string linkText)
            {
                Href = href;
                LinkText = linkText;
            }

            public string Href { get; set; }
            public string LinkText { get; set; }
            public RenderFragment ChildContent => contentBuilder =>
            {
                contentBuilder.AddContent(1, LinkText);
            };
        }

        /// <summary>
        /// Holds a route and link text only, with no render fragment.
        /// </summary>
        class FASectionLink
        {
            public FASectionLink(string href, string linkText)
            {
                Href = href;
                LinkText = linkText;
            }

            public string Href { get; set; }
            public string LinkText { get; set; }
        }
    }
}
