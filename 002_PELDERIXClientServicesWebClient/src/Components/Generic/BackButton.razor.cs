/*
 * Renders a full-width button that shows or hides a list of earlier pages, and keeps a short,
 * most-recent-first history of those pages. BackButtonManager takes each newly visited item
 * through UpdateBackButtonUrls and fills _backButtonItems. BackButton takes such a list through
 * its Urls parameter, shows it when the button is toggled, and navigates when an entry is clicked.
 * FABackButtonItem carries each entry's label and target URL.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELDERIX.ClientServices.Web.Client.Components.Generic;

[Authorize(Policy = "IsEnabled")]
public class BackButton : ComponentBase
{
    /// <summary>
    /// Must be non-null when the component renders, because the list content enumerates it
    /// directly.
    /// </summary>
    [Parameter]
    public List<FABackButtonItem> Urls { get; set; }

    [Inject]
    private NavigationManager _navigationManager { get; set; }

    /// <summary>
    /// Sent to the list as its hidden attribute; starts true, so the list stays collapsed until the
    /// first click.
    /// </summary>
    private bool HideList { get; set; } = true;

    private string BackButtonText { get; set; } = "Back";

    /// <summary>
    /// SVG path markup passed as StartIcon; ToggleUrlsList swaps it together with BackButtonText.
    /// </summary>
    private string BackButtonIcon { get; set; } = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 11H7.83l5.59-5.59L12 4l-8 8 8 8 1.41-1.41L7.83 13H20v-2z\"/>";
    

    private void ToggleUrlsList()
    {
        HideList = !HideList;

        // The current label decides which state comes next, so the label and icon stay paired.
        // HideList flips on its own, but all three start in the collapsed state and change on
        // every call, so they stay in step.
        if (BackButtonText == "Back")
        {
            BackButtonText = "Close";
            BackButtonIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";
        }
        else
        {
            BackButtonText = "Back";
            BackButtonIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 11H7.83l5.59-5.59L12 4l-8 8 8 8 1.41-1.41L7.83 13H20v-2z\"/>";
        }
    }

    private void VisitUrl(string url)
    {
        _navigationManager.NavigateTo(url);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudButton>(0);
        builder.AddComponentParameter(1, "HtmlTag", "label");
        builder.AddComponentParameter(2, "Variant", Variant.Filled);
        builder.AddComponentParameter(3, "Color", Color.Primary);
        builder.AddComponentParameter(4, "FullWidth", true);
        builder.AddComponentParameter(5, "StartIcon", BackButtonIcon);
        builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleUrlsList));
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(8, BackButtonText)));
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(10);
        builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(paperBuilder =>
        {
            paperBuilder.OpenComponent<MudList<string>>(12);
            paperBuilder.AddComponentParameter(13, "Clickable", true);
            paperBuilder.AddComponentParameter(14, "hidden", HideList);
            paperBuilder.AddComponentParameter(15, "ChildContent", (RenderFragment)(listBuilder =>
            {
                foreach (var url in Urls)
                {
                    listBuilder.OpenComponent<MudListItem<string>>(16);
                    listBuilder.AddComponentParameter(17, "Text", url.Text);
                    // Each foreach iteration has its own url variable, so every item's callback
                    // navigates to that entry's Url.
                    listBuilder.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => VisitUrl(url.Url)));
                    listBuilder.AddComponentParameter(19, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M11.67 3.87L9.9 2.1 0 12l9.9 9.9 1.77-1.77L3.54 12z\"/>");
                    listBuilder.CloseComponent();
                }
            }));
            paperBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}

public class BackButtonManager
{
    /// <summary>
    /// Checked before each insert: once five entries exist the last one is dropped, so the
    /// following insert leaves the count at five.
    /// </summary>
    private readonly int maxHistorySize = 5;
    private readonly HashSet<string> uniqueUrls = new HashSet<string>();
    private string previousUrl;
    private FABackButtonItem previousUrlButton;
    public List<FABackButtonItem> _backButtonItems = new List<FABackButtonItem>();

    /// <summary>
    /// The new item is held back as previousUrlButton and only enters the list on the next call, so
    /// the list holds earlier pages with the newest at index 0. Example with visits A, B, C: after
    /// A the list is empty, after B it is [A], after C it is [B, A]. Visiting A again removes the
    /// existing A entry and inserts C, giving [C, B].
    /// </summary>
    public void UpdateBackButtonUrls(FABackButtonItem newItem)
    {
        // Check if the URL already exists in the _backButtonItems
        if (uniqueUrls.Contains(newItem.Url))
        {
            var itemToRemove = _backButtonItems.FirstOrDefault(item => item.Url == newItem.Url);
            if (itemToRemove != null)
            {
                // Remove the URL from the list
                _backButtonItems.Remove(itemToRemove);
            }
        }
        else if (_backButtonItems.Count >= maxHistorySize)
        {
            // Remove the oldest item (at the end of the list)
            var itemToRemove = _backButtonItems.Last();
            _backButtonItems.Remove(itemToRemove);

            // Remove the URL from the HashSet
            uniqueUrls.Remove(itemToRemove.Url);
        }

        // Add the previous item at the start of the list
        if (previousUrl == null)
        {
            // The first call has nothing earlier to record, so it only remembers the new item.
            previousUrl = newItem.Url;
            previousUrlButton = newItem;
        }
        else
        {
            uniqueUrls.Add(previousUrl);
            _backButtonItems.Insert(0, previousUrlButton);
            previousUrl = newItem.Url;
            previousUrlButton = newItem;
        }
    }
}

public class FABackButtonItem {
    /// <summary>
    /// Sets only Text and Url; CreatedOn keeps its default value unless assigned afterwards.
    /// </summary>
    public FABackButtonItem(string text, string url) {
        Text = text;
        Url = url;
    }

    public string Text { get; set; }
    public string Url { get; set; }
    public DateTime CreatedOn { get; set; }
}
