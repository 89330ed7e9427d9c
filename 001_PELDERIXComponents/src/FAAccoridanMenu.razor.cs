/*
 * Renders a collapsible card menu: a clickable header showing Title with an expand or collapse
 * icon, and below it a list of full-width buttons, one for each MenuItem. The _expanded flag
 * starts true and controls three things: the icon, the MudCollapse panel, and whether one button
 * for the active item is shown under the panel. OnParametersSet picks the active item from the
 * IsActive flags. Clicking an item makes it active, collapses the menu and navigates to its Href,
 * so only the chosen item stays visible until the header is clicked again.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace PELDERIX.Components
{
    public class FAAccoridanMenu : MudCard
    {
        /// <summary>
        /// Both SVG path strings are passed as the MudIcon's Icon value, and the header picks one
        /// of them according to _expanded.
        /// </summary>
        private const string ExpandLessIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8l-6 6 1.41 1.41L12 10.83l4.59 4.58L18 14z\"/>";
        private const string ExpandMoreIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16.59 8.59L12 13.17 7.41 8.59 6 10l6 6 6-6z\"/>";

        /// <summary>
        /// Starts true so every item shows on first render. Only Toggle and
        /// SetActiveMenuItemAndNavigate change it afterwards.
        /// </summary>
        private bool _expanded = true;

        [Parameter]
        public string Title { get; set; }

        [Parameter]
        public List<MenuItem> MenuItems { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// Set from the parameters in OnParametersSet and by a click on an item. It is read only
        /// while the menu is collapsed, to render the single button below the collapse panel.
        /// </summary>
        private MenuItem _activeMenuItem { get; set; }

        /// <summary>
        /// Does not call the base card's rendering. It wraps an inner MudCard in a div, forwards
        /// the inherited card parameters and appends no-content-padding to the caller's Class; the
        /// card body comes from BuildCardContent.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "b-xun9ziupx2");
            builder.OpenComponent<MudCard>(2);
            builder.AddMultipleAttributes(3, UserAttributes);
            // With Class null the value becomes " no-content-padding" with a leading space, which
            // still gives that one class.
            builder.AddComponentParameter(4, "Class", Class + " no-content-padding");
            builder.AddComponentParameter(5, "Style", Style);
            builder.AddComponentParameter(6, "Outlined", Outlined);
            builder.AddComponentParameter(7, "Square", Square);
            builder.AddComponentParameter(8, "Elevation", Elevation);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)BuildCardContent);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildCardContent(RenderTreeBuilder builder)
        {
            // Header that toggles the menu
            builder.OpenComponent<MudCardHeader>(0);
            builder.AddComponentParameter(1, "Class", "fa-card-title");
            builder.AddComponentParameter(2, "Style", "cursor: pointer");
            // A click anywhere in the header flips _expanded. The event callback then re-renders
            // this component, so the icon and the collapse state change together.
            builder.AddComponentParameter(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Toggle));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(0, "span");
                header.AddAttribute(1, "style", "width:100%");
                header.AddAttribute(2, "b-xun9ziupx2");
                header.AddContent(3, Title);
                header.CloseElement();

                header.OpenComponent<MudIcon>(4);
                header.AddComponentParameter(5, "Color", Color.Secondary);
                header.AddComponentParameter(6, "Icon", _expanded ? ExpandLessIcon : ExpandMoreIcon);
                header.AddComponentParameter(7, "class", _expanded ? "mud-expand-panel-icon mud-transform" : "mud-expand-panel-icon");
                header.CloseComponent();
            }));
            builder.CloseComponent();

            // Menu content
            builder.OpenComponent<MudCardContent>(5);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudCollapse>(0);
                content.AddComponentParameter(1, "Expanded", _expanded);
                content.AddAttribute(2, "ChildContent", (RenderFragment)BuildMenuItems);
                content.CloseComponent();

                // Show the active item while the menu is collapsed
                if (!_expanded && _activeMenuItem != null)
                {
                    content.OpenComponent<FAButton>(3);
                    content.AddComponentParameter(4, "Class", "pl-11 pr-11 justify-start");
                    content.AddComponentParameter(5, "Color", Color.Surface);
                    content.AddComponentParameter(6, "StartIcon", _activeMenuItem.Icon);
                    content.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(0, _activeMenuItem.Text)));
                    content.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        private void BuildMenuItems(RenderTreeBuilder builder)
        {
            // A null list renders nothing, and an empty list also yields no buttons.
            if (MenuItems is null)
            {
                return;
            }

            foreach (var menuItem in MenuItems)
            {
                builder.OpenComponent<FAButton>(0);
                builder.AddComponentParameter(1, "Class", "pl-11 pr-11 justify-start");
                // In C# each foreach iteration gets a fresh variable, so each lambda captures its
                // own item: clicking the third button navigates to the third item's Href.
                builder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetActiveMenuItemAndNavigate(menuItem)));
                builder.AddComponentParameter(3, "Color", Color.Surface);
                builder.AddComponentParameter(4, "StartIcon", menuItem.Icon);
                builder.AddAttribute(5, "ChildContent", (RenderFragment)(text => text.AddContent(0, menuItem.Text)));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// If MenuItems is null or empty, the previous _activeMenuItem is kept. SingleOrDefault
        /// gives null when no item has IsActive set and throws InvalidOperationException when two
        /// or more do, so at most one item may be marked active.
        /// </summary>
        protected override void OnParametersSet()
        {
            // Check if the MenuItems is not null and has any menu items
            if (MenuItems is not null && MenuItems.Any())
            {
                // Update the active menu item based on the new parameters
                _activeMenuItem = MenuItems.SingleOrDefault(x => x.IsActive);
            }

        }
        /// <summary>
        /// Collapses before navigating. Without a forced load the menu re-renders showing only the
        /// chosen item; with ForceLoad true the browser loads the page anew and this component's
        /// state is discarded.
        /// </summary>
        private void SetActiveMenuItemAndNavigate(MenuItem menuItem)
        {
            _activeMenuItem = menuItem;
            _expanded = false;
            NavigationManager.NavigateTo(menuItem.Href, forceLoad: menuItem.ForceLoad);
        }
        private void Toggle()
        {
            _expanded = !_expanded;
        }

        /// <summary>
        /// Data holder for one entry. Text and Icon feed the button, Href and ForceLoad go to
        /// NavigateTo, and IsActive is read only in OnParametersSet.
        /// </summary>
        public class MenuItem
        {
            public MenuItem(string text, string icon, string href, bool forceLoad = false, bool isActive = false)
            {
                Text = text;
                Icon = icon;
                IsActive = isActive;
                Href = href;
                ForceLoad = forceLoad;
            }
            public string Text { get; set; }
            public string Icon { get; set; }
            public bool IsActive { get; set; }
            public bool ForceLoad { get; set; }
            public string Href { get; set; }

        }
    }
}
