/*
 * Renders a dense, hoverable MudTable inside a div, passing this component's own parameters to an
 * inner MudTable it builds itself. When the caller supplies both header and row templates, those
 * are used. Otherwise OnParametersSet collects the public property names of TItem by reflection,
 * and the table gets one column per property: its name in the header and its value, read by
 * reflection, in each cell. The pager receives the page size options, and rows per page starts at
 * the smallest option.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELDERIX.Components.Shared;
using MudBlazor;

namespace PELDERIX.Components;

public class FASimpleTable<TItem> : MudTable<TItem>
{
    [Parameter]
    public RenderFragment FAHeaderContent { get; set; }

    [Parameter]
    public RenderFragment<TItem> FARowTemplate { get; set; }

    [Parameter]
    public IEnumerable<TItem> FAItems { get; set; }

    [Parameter]
    public Func<TItem, bool> FAFilter { get; set; }

    [Parameter]
    public int[] PageSizeOptions { get; set; } = [10,25,50];

    [Parameter]
    public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Right;

    [Parameter]
    public bool HidePagination { get; set; }

    [Parameter]
    public bool HidePageNumber { get; set; }

    [Parameter]
    public bool HideRowsPerPage { get; set; }

    [Parameter]
    public bool ShowLoading { get; set; }

    private List<string> properties;

    /// <summary>
    /// Smallest page size option, e.g. [10,25,50] gives 10; an empty array makes Min throw.
    /// </summary>
    private int CalculatedRowsPerPage => PageSizeOptions.Min();

    /// <summary>
    /// Instead of rendering itself as a table, this builds a nested MudTable and feeds it values
    /// such as Breakpoint read from this instance.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.OpenComponent<MudTable<TItem>>(1);
        builder.AddComponentParameter(2, "LoadingContent", TableLoading());
        builder.AddComponentParameter(3, "Loading", ShowLoading);
        builder.AddComponentParameter(4, "Breakpoint", Breakpoint);
        builder.AddComponentParameter(5, "Items", FAItems);
        builder.AddComponentParameter(6, "LoadingProgressColor", Color.Transparent);
        builder.AddComponentParameter(7, "Elevation", 0);
        builder.AddComponentParameter(8, "Outlined", false);
        builder.AddComponentParameter(9, "Hover", true);
        builder.AddComponentParameter(10, "Dense", true);
        builder.AddComponentParameter(11, "Filter", FAFilter);
        builder.AddComponentParameter(12, "RowsPerPage", CalculatedRowsPerPage);

        // Uses the caller's header if given; otherwise one MudTh per reflected property name; with
        // neither, the header is empty.
        builder.AddAttribute(13, "HeaderContent", (RenderFragment)(headerBuilder =>
        {
            if (FAHeaderContent != null)
            {
                headerBuilder.AddContent(14, FAHeaderContent);
            }
            else if (properties != null)
            {
                foreach (string prop in properties)
                {
                    headerBuilder.OpenComponent<MudTh>(15);
                    headerBuilder.AddAttribute(16, "ChildContent", (RenderFragment)(cellBuilder =>
                    {
                        cellBuilder.AddContent(17, prop);
                    }));
                    headerBuilder.CloseComponent();
                }
            }
        }));

        // In reflection mode each MudTd carries the property name as its DataLabel and shows that
        // property's value for the current row item.
        builder.AddAttribute(18, "RowTemplate", (RenderFragment<TItem>)(context => rowBuilder =>
        {
            if (FARowTemplate != null)
            {
                rowBuilder.AddContent(19, FARowTemplate(context));
            }
            else if (properties != null)
            {
                foreach (string prop in properties)
                {
                    rowBuilder.OpenComponent<MudTd>(20);
                    rowBuilder.AddComponentParameter(21, "DataLabel", prop);
                    rowBuilder.AddAttribute(22, "ChildContent", (RenderFragment)(cellBuilder =>
                    {
                        cellBuilder.AddContent(23, GetValue(context, prop));
                    }));
                    rowBuilder.CloseComponent();
                }
            }
        }));

        // The pager is always rendered; the Hide flags only switch off its parts.
        builder.AddAttribute(24, "PagerContent", (RenderFragment)(pagerBuilder =>
        {
            pagerBuilder.OpenComponent<MudTablePager>(25);
            pagerBuilder.AddComponentParameter(26, "PageSizeOptions", PageSizeOptions);
            pagerBuilder.AddComponentParameter(27, "HorizontalAlignment", HorizontalAlignment);
            pagerBuilder.AddComponentParameter(28, "HidePagination", HidePagination);
            pagerBuilder.AddComponentParameter(29, "HidePageNumber", HidePageNumber);
            pagerBuilder.AddComponentParameter(30, "HideRowsPerPage", HideRowsPerPage);
            pagerBuilder.CloseComponent();
        }));

        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Header and row templates must be supplied together; this runs once, so later parameter
    /// changes are not checked.
    /// </summary>
    protected override void OnInitialized()
    {
        if (FAHeaderContent != null && FARowTemplate == null)
        {
            throw new Exception("FARowTemplate should be set if FAHeaderContent is not null.");
        }
        else if (FARowTemplate != null && FAHeaderContent == null)
        {
            throw new Exception("FAHeaderContent should be set if FARowTemplate is not null.");
        }
    }

    /// <summary>
    /// The property list is built only once and only when no custom header exists, which by the
    /// rule above means no row template either.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (properties == null && FAHeaderContent == null)
        {
            SetProperties();
        }
    }

    private void SetProperties()
    {
        properties = [];
        foreach (PropertyInfo prop in typeof(TItem).GetProperties())
        {
            properties.Add(prop.Name);
        }
    }

    /// <summary>
    /// Looks the property up on the item's runtime type; a null item throws here.
    /// </summary>
    private object GetValue(TItem item, string property)
    {
        return item.GetType().GetProperty(property).GetValue(item);
    }

    /// <summary>
    /// Shown by the inner table while ShowLoading is true.
    /// </summary>
    private RenderFragment TableLoading()
    {
        return builder =>
        {
            builder.OpenComponent<FALoading>(0);
            builder.CloseComponent();
        };
    }
}
