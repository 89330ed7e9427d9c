/*
 * Builds a query string from a request object by reflection. Each readable, non-indexed property
 * is read, and collections are expanded so that each element becomes its own parameter. Only
 * non-null simple values are kept: primitives, enums, strings, decimals, dates and Guids. Names
 * are camelCased by lowering their first character, values are formatted invariantly and escaped,
 * and the list is appended after ? or & depending on whether the uri already has a query.
 */
using System.Collections;
using System.Globalization;

namespace PELDERIX.Library.Extensions.CustomMudBlazor.Requests;

public static class BaseRequestExtensions
{
    /// <summary>
    /// The uri with the request's set, simple properties appended as camelCase query parameters.
    /// </summary>
    public static string ToQueryString(this IBaseRequest request, string uri)
    {
        var parameters = new List<string>();

        foreach (var property in request.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
        {
            var value = property.GetValue(request);
            // A string is enumerable but is kept whole. A list of 1 and 2 on a property Ids yields
            // ids=1&ids=2.
            var values = value is IEnumerable enumerable and not string ? enumerable.Cast<object?>() : new[] { value };

            foreach (var item in values)
            {
                if (item is not null && IsSimple(item.GetType()))
                {
                    var name = char.ToLowerInvariant(property.Name[0]) + property.Name[1..];
                    parameters.Add($"{name}={Uri.EscapeDataString(Format(item))}");
                }
            }
        }

        // With nothing to add, the uri is returned unchanged, with no trailing ?.
        if (parameters.Count == 0)
        {
            return uri;
        }

        return uri + (uri.Contains('?') ? "&" : "?") + string.Join("&", parameters);
    }

    private static bool IsSimple(Type type) =>
        type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
        || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(Guid);

    /// <summary>
    /// Booleans become lowercase and dates use the round-trip o format, so the text doesn't depend
    /// on the user's culture.
    /// </summary>
    private static string Format(object value) => value switch
    {
        bool b => b ? "true" : "false",
        DateTime d => d.ToString("o", CultureInfo.InvariantCulture),
        DateTimeOffset d => d.ToString("o", CultureInfo.InvariantCulture),
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => value.ToString() ?? ""
    };
}
