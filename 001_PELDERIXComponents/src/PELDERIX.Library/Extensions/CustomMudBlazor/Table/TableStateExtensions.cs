using MudBlazor;
using PELDERIX.Library.Extensions.CustomMudBlazor.Requests;

namespace PELDERIX.Library.Extensions.CustomMudBlazor.Table;

public static class TableStateExtensions
{
    /// <summary>
    /// A new request carrying the table's page, page size and sort.
    /// </summary>
    public static T ToRequest<T>(this TableState state) where T : BaseTableRequest, new() => new()
    {
        Page = state.Page,
        PageSize = state.PageSize,
        SortLabel = state.SortLabel,
        SortDirection = state.SortDirection
    };
}
