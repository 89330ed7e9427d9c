using PELDERIX.Components.Shared;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using MudBlazorFix;

namespace PELDERIX.Components;

public partial class FAServerTable<T>
{
    /// <summary>
    /// This is null until the MudTable reference is assigned. Reload and UpdateTable dereference
    /// it, so they must not run before then.
    /// </summary>
    private MudBlazor.MudTable<T> table = null!;
    /// <summary>
    /// These are the public property names of T. They are collected only when neither header kind
    /// is supplied, and null means they are not yet gathered.
    /// </summary>
    private List<string>? properties;

    /// <summary>
    /// Carried on to MudTable ServerData: loads a page of data from the server
    /// </summary>
    [Parameter]
    public Func<TableState, Task<TableData<T>>>? ServerData { get; set; }

    /// <summary>
    /// Carried on to MudTable HeaderContent
    /// </summary>
    [Parameter]
    public RenderFragment? HeaderContent { get; set; }

    /// <summary>
    /// Carried on to MudTable RowTemplate
    /// </summary>
    [Parameter]
    public RenderFragment<T>? RowTemplate { get; set; }

    /// <summary>
    /// Carried on to MudTable RowEditingTemplate
    /// </summary>
    [Parameter]
    public RenderFragment<T>? RowEditingTemplate { get; set; }

    /// <summary>
    /// Carried on to MudTable FooterContent
    /// </summary>
    [Parameter]
    public RenderFragment? FooterContent { get; set; }

    /// <summary>
    /// Carried on to MudTable GroupBy
    /// </summary>
    [Parameter]
    public TableGroupDefinition<T>? GroupBy { get; set; }

    /// <summary>
    /// Carried on to MudTable GroupHeaderTemplate
    /// </summary>
    [Parameter]
    public RenderFragment<TableGroupData<object, T>>? GroupHeaderTemplate { get; set; }

    /// <summary>
    /// Carried on to MudTable Loading
    /// </summary>
    [Parameter]
    public bool Loading { get; set; }

    /// <summary>
    /// Carried on to MudTable LoadingProgressColor
    /// </summary>
    [Parameter]
    public Color LoadingProgressColor { get; set; } = Color.Transparent;

    /// <summary>
    /// Carried on to MudTable Hover
    /// </summary>
    [Parameter]
    public bool Hover { get; set; } = true;

    /// <summary>
    /// Carried on to MudTable Dense
    /// </summary>
    [Parameter]
    public bool Dense { get; set; } = true;

    /// <summary>
    /// Carried on to MudTable RowClass
    /// </summary>
    [Parameter]
    public string? RowClass { get; set; }

    /// <summary>
    /// Carried on to MudTable HeaderClass
    /// </summary>
    [Parameter]
    public string? HeaderClass { get; set; }

    /// <summary>
    /// Carried on to MudTable ReadOnly, IsReadOnly when not set
    /// </summary>
    [Parameter]
    public bool? ReadOnly { get; set; }

    /// <summary>
    /// Carried on to MudTable RowsPerPage
    /// </summary>
    [Parameter]
    public int RowsPerPage { get; set; }

    /// <summary>
    /// Carried on to MudTable Breakpoint
    /// </summary>
    [Parameter]
    public Breakpoint Breakpoint { get; set; } = Breakpoint.Xs;

    /// <summary>
    /// Carried on to MudTable CanCancelEdit
    /// </summary>
    [Parameter]
    public bool CanCancelEdit { get; set; }

    /// <summary>
    /// Carried on to MudTable RowEditPreview
    /// </summary>
    [Parameter]
    public Action<object>? RowEditPreview { get; set; }

    /// <summary>
    /// Carried on to MudTable RowEditCommit
    /// </summary>
    [Parameter]
    public Action<object>? RowEditCommit { get; set; }

    /// <summary>
    /// Carried on to MudTable RowEditCancel
    /// </summary>
    [Parameter]
    public Action<object>? RowEditCancel { get; set; }

    /// <summary>
    /// Carried on to MudTable CommitEditTooltip
    /// </summary>
    [Parameter]
    public string? CommitEditTooltip { get; set; }

    /// <summary>
    /// Carried on to MudTable CancelEditTooltip
    /// </summary>
    [Parameter]
    public string? CancelEditTooltip { get; set; }

    /// <summary>
    /// Carried on to MudTable EditButtonPosition
    /// </summary>
    [Parameter]
    public TableEditButtonPosition EditButtonPosition { get; set; } = TableEditButtonPosition.End;

    /// <summary>
    /// Carried on to MudTable EditTrigger
    /// </summary>
    [Parameter]
    public TableEditTrigger EditTrigger { get; set; } = TableEditTrigger.RowClick;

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
    public RenderFragment<T>? FARowTemplate { get; set; }

    /// <summary>
    /// Custom defintion of the edit/preview row
    /// </summary>
    [Parameter]
    public RenderFragment<T>? FARowEditingTemplate { get; set; }

    /// <summary>
    /// Custom defintion of the group header
    /// </summary>
    [Parameter]
    public RenderFragment<TableGroupData<object, T>>? FAGroupHeaderTemplate { get; set; }

    /// <summary>
    /// Inherit of MudTable FAServerData
    /// Replacement for ServerData, call to load data from the server
    /// </summary>
    [Parameter]
    public Func<TableState, Task<TableData<T>>>? FAServerData { get; set; }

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
    public TableGroupDefinition<T>? TableGroupDefiniton { get; set; }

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
        // An empty string counts as unset, the same as null.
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
            // Zero, the default, falls back to the smallest page size: with { 10, 25, 50 } that is
            // 10. An empty PageSizeOptions makes Min throw.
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
    public EventCallback<TableRowClickEventArgs<T>>? OnRowClickedCallback { get; set; }

    /// <summary>
    /// Forces server data to be reloaded
    /// </summary>
    public void Reload() => table.ReloadServerData();

    /// <summary>
    /// Reloads the server data and waits for it
    /// </summary>
    public Task UpdateTable() => table.ReloadServerData();

    /// <summary>
    /// ServerData wins when both are set. MudTable's cancellation token is dropped, and the result
    /// is null when neither loader is set.
    /// </summary>
    private Func<TableState, CancellationToken, Task<TableData<T>>>? ServerDataLoader =>
        (ServerData ?? FAServerData) is { } load ? (state, _) => load(state) : null;

    /// <summary>
    /// Custom header and row templates go together, and supplying only one throws here. This runs
    /// once, so parameters changed later are not re-checked.
    /// </summary>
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
        // Property names are gathered once, and only when neither HeaderContent nor
        // FAHeaderContent is supplied.
        if (properties == null && HeaderContent == null && FAHeaderContent == null)
        {
            SetProperties();
        }
    }

    private void SetProperties()
    {
        // A fresh list replaces any earlier one, so a repeat call never duplicates names.
        properties = new();

        // This returns public instance properties only. Reflection gives no fixed order, so the
        // order of the names is not guaranteed.
        var items = typeof(T).GetProperties();
        foreach (var i in items)
        {
            properties.Add(i.Name);
        }
    }

    private object GetValue(T item, string property)
    {
        // The property is looked up on the item's runtime type, so properties of a derived type
        // are found. Both the item and the named property must exist.
        var p = item?.GetType();
        return p!.GetProperty(property)!.GetValue(item)!;
    }

    private void OnRowClicked(TableRowClickEventArgs<T> args)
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
