namespace PELDERIX.Library.Extensions.CustomMudBlazor.Requests;

/// <summary>
/// A request whose public properties travel as a query string.
/// </summary>
public interface IBaseRequest
{
}
