using MudBlazor;

namespace PELDERIX.Library.Extensions.CustomMudBlazor.Requests;

/// <summary>
/// The paging and sorting of a server table, sent with the table's filters.
/// </summary>
public abstract class BaseTableRequest : IBaseRequest
{
    public int Page { get; set; }

    public int PageSize { get; set; }

    public string? SortLabel { get; set; }

    public SortDirection SortDirection { get; set; }
}
