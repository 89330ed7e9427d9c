using PELDERIX.Components.Shared;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using MudBlazorFix;

namespace PELDERIX.Components;

public partial class FAServerTable<TItem>
{
    private MudBlazor.MudTable<TItem> table = null!;
    private List<string>? properties;

    /// <summary>
    /// Enable readonly/preview mode all the time, requires a rowEditingTemplate to be set
    /// </summary>
    [Parameter]
    public bool IsReadOnly { get; set; } = true;

    /// <summary>
    /// Custom defintion of the header
    /// </summary>
    [Parameter]
    public RenderFragment? FAHeaderContent { get; set; }

    /// <summary>
    /// Custom defintion of the footer
    /// </summary>
    [Parameter]
    public RenderFragment? FAFooterContent { get; set; }

    /// <summary>
    /// Custom defintion or the row
    /// </summary>
    [Parameter]
    public RenderFragment<TItem>? FARowTemplate { get; set; }

    /// <summary>
    /// Custom defintion of the edit/preview row
    /// </summary>
    [Parameter]
    public RenderFragment<TItem>? FARowEditingTemplate { get; set; }

    /// <summary>
    /// Custom defintion of the group header
    /// </summary>
    [Parameter]
    public RenderFragment<TableGroupData<object, TItem>>? FAGroupHeaderTemplate { get; set; }

    /// <summary>
    /// Inherit of MudTable FAServerData
    /// Replacement for ServerData, call to load data from the server
    /// </summary>
    [Parameter]
    public Func<TableState, Task<TableData<TItem>>>? FAServerData { get; set; }

    /// <summary>
    /// Carried on of MudTable PageSizeOptions
    /// </summary>
    [Parameter]
    public int[] PageSizeOptions { get; set; } = new[] { 10, 25, 50 };

    /// <summary>
    /// Carried on of MudTable HorizontalAlignment
    /// </summary>
    [Parameter]
    public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Right;

    /// <summary>
    /// Carried on of MudTable HidePageNumber
    /// </summary>
    [Parameter]
    public bool HidePageNumber { get; set; }

    /// <summary>
    /// Carried on of MudTable HideRowsPerPage
    /// </summary>
    [Parameter]
    public bool HideRowsPerPage { get; set; }

    /// <summary>
    /// Text to be displayed if there are no records found, defaults to no recordes found
    /// </summary>
    [Parameter]
    public string? NoRecordsFoundText { get; set; }

    /// <summary>
    /// Carried on of MudTable TableGroupDefiniton
    /// </summary>
    [Parameter]
    public TableGroupDefinition<TItem>? TableGroupDefiniton { get; set; }

    /// <summary>
    /// Carried on of MudTable MultiSelection
    /// </summary>
    [Parameter]
    public bool MultiSelect { get; set; }

    /// <summary>
    /// Carried on of MudTable SelectOnRowClick
    /// </summary>
    [Parameter]
    public bool Selectable { get; set; }

    /// <summary>
    /// Displays loading when loading is occuring
    /// </summary>
    [Parameter]
    public bool ShowLoading { get; set; }

    /// <summary>
    /// Used when loading/new data is set
    /// </summary>
    /// <returns>String overriden if NoRecordsFoundText is set</returns>
    private string NoRecordsFoundValue()
    {
        if (!string.IsNullOrEmpty(NoRecordsFoundText))
        {
            return NoRecordsFoundText;
        }

        return "No records have been found";
    }

    private int CalculatedRowsPerPage
    {
        get
        {
            if (RowsPerPage == 0)
            {
                return PageSizeOptions.Min();
            }
            else
            {
                return RowsPerPage;
            }
        }
    }

    /// <summary>
    /// Item has been clicked, returns event args
    /// </summary>
    [Parameter]
    public EventCallback<TableRowClickEventArgs<TItem>>? OnRowClickedCallback { get; set; }

    /// <summary>
    /// Forces server data to be reloaded
    /// </summary>
    public void Reload() => table.ReloadServerData();

    protected override void OnInitialized()
    {
        if (FAHeaderContent != null && FARowTemplate == null)
        {
            throw new Exception("FARowTemplate should be set if FAHeaderContent is not null.");
        }

        if (FARowTemplate != null && FAHeaderContent == null)
        {
            throw new Exception("FAHeaderContent should be set if FARowTemplate is not null.");
        }
    }

    protected override void OnParametersSet()
    {
        if (properties == null && FAHeaderContent == null)
        {
            SetProperties();
        }
    }

    private void SetProperties()
    {
        properties = new();

        var items = typeof(TItem).GetProperties();
        foreach (var i in items)
        {
            properties.Add(i.Name);
        }
    }

    private object GetValue(TItem item, string property)
    {
        var p = item?.GetType();
        return p!.GetProperty(property)!.GetValue(item)!;
    }

    private void OnRowClicked(TableRowClickEventArgs<TItem> args)
    {
        if (OnRowClickedCallback.HasValue)
        {
            OnRowClickedCallback.Value.InvokeAsync(args);
        }
    }

    private RenderFragment TableLoading()
    {
        return builder =>
        {
            builder.OpenComponent<FALoading>(0);
            builder.CloseComponent();
        };
    }
}
