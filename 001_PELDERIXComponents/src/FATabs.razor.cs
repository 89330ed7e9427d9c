/*
 * Shows a set of tabs built from the _tabs list, with navigation that wraps around at both ends.
 * BuildRenderTree puts everything in a MudSwipeArea. RenderSwipeContent places chip indicators,
 * shown only on extra-small screens, either above or below a MudTabs and captures that MudTabs in
 * tabs. MoveLeft, MoveRight and ChipClick read or set the active panel through that reference and
 * then re-render, so the chips show the new active tab. Clickable side panels for stepping left
 * and right appear only when there is more than one tab.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using PELDERIX.Components.Utilities;

namespace PELDERIX.Components;

public class FATabs : ComponentBase
{
    /// <summary>
    /// Each entry supplies a tab's title, tag and content. It must not be null, since
    /// initialization and every render read its Count.
    /// </summary>
    [Parameter]
    public List<FATabView> _tabs { get; set; }

    [Parameter]
    public string Class { get; set; }

    [Parameter]
    public string PanelClass { get; set; }

    [Parameter]
    public string TabPanelClass { get; set; }

    [Parameter]
    public int Elevation { get; set; }

    [Parameter]
    public bool Rounded { get; set; }

    [Parameter]
    public bool HideSlider { get; set; }

    [Parameter]
    public MudBlazor.Color Colour { get; set; }

    [Parameter]
    public string MinimumTabWidth { get; set; }

    [Parameter]
    public bool WithinDialog { get; set; }

    [Parameter]
    public bool InvertMobileChips { get; set; }

    [Parameter]
    public EventCallback ActivePanelIndexChangedCallbackEvent { get; set; }

    /// <summary>
    /// The reference capture fills this after MudTabs renders, so it is still null during the first
    /// render.
    /// </summary>
    public MudBlazor.MudTabs tabs;
    private int _index;

    private const string CssScope = "b-1y6i84oqpg";
    /// <summary>
    /// The scope attribute is written into the markup string so the span matches this component's
    /// scoped styles.
    /// </summary>
    private const string BarMarkup = "<span class=\"bar\" " + CssScope + "></span>";

    /// <summary>
    /// Adds the side-panel class once, at initialization, and only when at least one tab exists.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (_tabs.Count > 0)
            PanelClass += " show-side-panels";
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, CssScope);
        builder.OpenComponent<MudSwipeArea>(2);
        builder.AddComponentParameter(3, "OnSwipeEnd", EventCallback.Factory.Create<SwipeEventArgs>(this, args => OnSwipe(args.SwipeDirection)));
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)RenderSwipeContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderSwipeContent(RenderTreeBuilder builder)
    {
        if (_tabs.Count > 0 && !InvertMobileChips)
        {
            // The region gives RenderChips its own sequence-number range, so its numbers starting
            // at 0 do not clash with the ones used here.
            builder.OpenRegion(0);
            RenderChips(builder, "d-flex flex-grow-1 flex-wrap justify-center align-center");
            builder.CloseRegion();
        }

        builder.OpenComponent<MudTabs>(1);
        // Wraps the parameterless callback so it can serve as MudTabs' index-changed handler; the
        // new index itself is not passed to the parent.
        builder.AddComponentParameter(2, "ActivePanelIndexChanged", EventCallback.Factory.Create<int>(this, ActivePanelIndexChangedCallbackEvent));
        builder.AddComponentParameter(3, "Elevation", Elevation);
        builder.AddComponentParameter(4, "Rounded", Rounded);
        builder.AddComponentParameter(5, "Class", Class);
        builder.AddComponentParameter(6, "TabPanelClass", TabPanelClass);
        builder.AddComponentParameter(7, "PanelClass", PanelClass);
        builder.AddComponentParameter(8, "HideSlider", HideSlider);
        builder.AddComponentParameter(9, "Color", Colour);
        builder.AddComponentParameter(10, "MinimumTabWidth", MinimumTabWidth);
        builder.AddComponentParameter(11, "ChildContent", (RenderFragment)RenderTabPanels);
        builder.AddComponentReferenceCapture(12, value => tabs = (MudTabs)value);
        builder.CloseComponent();

        // With InvertMobileChips set, the chips are placed below the tabs with top padding instead
        // of above them.
        if (_tabs.Count > 0 && InvertMobileChips)
        {
            builder.OpenRegion(13);
            RenderChips(builder, "d-flex flex-grow-1 flex-wrap justify-center align-center pt-4");
            builder.CloseRegion();
        }
    }

    private void RenderTabPanels(RenderTreeBuilder builder)
    {
        // The previous and next side panels appear only with two or more tabs.
        if (_tabs.Count > 1)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "side-panel left " + (WithinDialog ? "within-dialog" : ""));
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, MoveLeft));
            builder.AddAttribute(3, CssScope);
            builder.AddMarkupContent(4, BarMarkup);
            builder.CloseElement();
            builder.AddMarkupContent(5, "\r\n");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "side-panel right " + (WithinDialog ? "within-dialog" : ""));
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, MoveRight));
            builder.AddAttribute(9, CssScope);
            builder.AddMarkupContent(10, BarMarkup);
            builder.CloseElement();
        }

        foreach (var item in _tabs)
        {
            builder.OpenComponent<FATab>(11);
            builder.AddComponentParameter(12, "WithinDialog", WithinDialog);
            builder.AddComponentParameter(13, "InvertMobileChips", InvertMobileChips);
            builder.AddComponentParameter(14, "TabTitle", item.Name);
            builder.AddComponentParameter(15, "Tag", item.Id);
            builder.AddComponentParameter(16, "ChildContent", (RenderFragment)(content => content.AddContent(17, item.Content)));
            builder.CloseComponent();
        }
    }

    private void RenderChips(RenderTreeBuilder builder, string cssClass)
    {
        builder.OpenComponent<MudHidden>(0);
        builder.AddComponentParameter(1, "Breakpoint", Breakpoint.Xs);
        builder.AddComponentParameter(2, "Invert", true);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(chips =>
        {
            chips.OpenElement(4, "div");
            chips.AddAttribute(5, "class", cssClass);
            chips.AddAttribute(6, CssScope);
            for (int i = 0; i < _tabs.Count; i++)
            {
                // Copies the loop variable so each chip's click handler activates its own tab
                // rather than the final value of i.
                int tab = i;
                chips.OpenComponent<MudChip<string>>(7);
                chips.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChipClick(tab)));
                chips.AddComponentParameter(9, "Icon", ActiveChipIcon(tab));
                chips.AddComponentParameter(10, "IconColor", ActiveChipColour(tab));
                chips.CloseComponent();
            }
            chips.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Steps to the previous tab and wraps from the first to the last. With three tabs, index 0
    /// becomes 2 and index 2 becomes 1.
    /// </summary>
    private void MoveLeft()
    {
        _index = tabs.ActivePanelIndex;
        if (_index > 0)
        {
            _index--;
        }
        else if (_index == 0)
        {
            _index = _tabs.Count - 1;
        }
        tabs.ActivatePanel(_index);
        // Re-renders this component so the chips pick up the new active icon and colour.
        StateHasChanged();
    }

    /// <summary>
    /// Steps to the next tab and wraps from the last to the first. With three tabs, index 2 becomes
    /// 0 and index 0 becomes 1.
    /// </summary>
    private void MoveRight()
    {
        _index = tabs.ActivePanelIndex;
        if (_index < _tabs.Count - 1)
        {
            _index++;
        }
        else if (_index == _tabs.Count - 1)
        {
            _index = 0;
        }
        tabs.ActivatePanel(_index);
        StateHasChanged();
    }

    private void ChipClick(int tab)
    {
        tabs.ActivatePanel(tab);
        StateHasChanged();
    }

    /// <summary>
    /// The active chip is Secondary and the others are Primary. Before the tabs reference is
    /// captured, tab 0 counts as active, so the first chip is highlighted on the first render.
    /// </summary>
    private MudBlazor.Color ActiveChipColour(int tab)
    {
        if ((tabs == null && tab == 0) || (tabs != null && tabs.ActivePanelIndex == tab))
            return MudBlazor.Color.Secondary;
        else
            return MudBlazor.Color.Primary;
    }
    
    /// <summary>
    /// Returns SVG content for the chip icon: one shape for the active tab and another for the
    /// rest, using the same active test as ActiveChipColour.
    /// </summary>
    private string ActiveChipIcon(int tab)
    {
        if ((tabs == null && tab == 0) || (tabs != null && tabs.ActivePanelIndex == tab))
            return "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M12 2C6.49 2 2 6.49 2 12s4.49 10 10 10 10-4.49 10-10S17.51 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8zm3-8c0 1.66-1.34 3-3 3s-3-1.34-3-3 1.34-3 3-3 3 1.34 3 3z\"/>";
        else
            return "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M12,2C6.47,2,2,6.47,2,12c0,5.53,4.47,10,10,10s10-4.47,10-10C22,6.47,17.53,2,12,2z M12,20c-4.42,0-8-3.58-8-8 c0-4.42,3.58-8,8-8s8,3.58,8,8C20,16.42,16.42,20,12,20z\"/></g>";
    }

    /// <summary>
    /// A left-to-right swipe goes to the previous tab and a right-to-left swipe to the next; other
    /// directions are ignored.
    /// </summary>
    private void OnSwipe(SwipeDirection direction)
    {
        if (direction == SwipeDirection.LeftToRight)
            MoveLeft();
        else if (direction == SwipeDirection.RightToLeft)
            MoveRight();
    }
}
