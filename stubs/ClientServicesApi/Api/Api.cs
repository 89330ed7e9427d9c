// Stand-in for the Client Services API: what every endpoint shares (the signed-in user, query values,
// paging and sorting, validation errors as the app binds them).
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ClientServicesApi.Api;

public static class Api
{
    /// <summary>
    /// The signed-in user's row, from the bearer token; null when there is none.
    /// </summary>
    public static JsonObject? User(this HttpContext context, Store store) =>
        store.Where("Users", "email", SignIn.EmailFor(context.Request.Headers.Authorization.ToString().Replace("Bearer ", ""))).FirstOrDefault();

    public static string? Text(this HttpRequest request, string name) =>
        request.Query.FirstOrDefault(q => string.Equals(q.Key, name, StringComparison.OrdinalIgnoreCase)).Value.FirstOrDefault();

    public static int? Int(this HttpRequest request, string name) =>
        int.TryParse(request.Text(name), out var value) ? value : null;

    public static bool Bool(this HttpRequest request, string name) =>
        bool.TryParse(request.Text(name), out var value) && value;

    public static async Task<JsonObject> Body(this HttpRequest request) =>
        (await JsonNode.ParseAsync(request.Body))?.AsObject() ?? new JsonObject();

    public static string? Str(this JsonObject row, string field) => row[field]?.ToString();

    public static int Num(this JsonObject row, string field) =>
        row[field] is JsonValue value && value.TryGetValue<int>(out var number) ? number : int.TryParse(row[field]?.ToString(), out number) ? number : 0;

    public static bool Contains(this JsonObject row, string field, string? text) =>
        string.IsNullOrWhiteSpace(text) || (row.Str(field) ?? "").Contains(text.Trim(), StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// A copy of the row with only the named fields (all when none are named).
    /// </summary>
    public static JsonObject Copy(this JsonObject row, params string[] fields)
    {
        var copy = new JsonObject();
        foreach (var (key, value) in row)
        {
            if (fields.Length == 0 || fields.Contains(key, StringComparer.OrdinalIgnoreCase))
            {
                copy[key] = value?.DeepClone();
            }
        }
        return copy;
    }

    /// <summary>
    /// Copies the posted fields onto the row, keeping its id.
    /// </summary>
    public static JsonObject Update(this JsonObject row, JsonObject posted, params string[] fields)
    {
        foreach (var field in fields)
        {
            row[field] = posted[field]?.DeepClone();
        }
        return row;
    }

    /// <summary>
    /// The page of rows the table asks for (0-based page, page size, sort label and direction), and their total.
    /// </summary>
    public static (JsonArray Items, int Total) Page(this HttpRequest request, IEnumerable<JsonObject> rows, Func<JsonObject, JsonObject>? shape = null)
    {
        var list = rows.Select(shape ?? (row => row.Copy())).ToList();
        var label = request.Text("sortLabel");
        if (!string.IsNullOrEmpty(label) && request.Text("sortDirection") is "Ascending" or "Descending")
        {
            var field = label.Replace("_field", "");
            Func<JsonObject, object> key = row => row.FirstOrDefault(p => string.Equals(p.Key, field, StringComparison.OrdinalIgnoreCase)).Value switch
            {
                JsonValue value when value.GetValueKind() == JsonValueKind.Number => value.GetValue<decimal>(),
                var value => value?.ToString() ?? ""
            };
            list = request.Text("sortDirection") == "Ascending"
                ? list.OrderBy(key, Comparer<object>.Create(CompareKeys)).ToList()
                : list.OrderByDescending(key, Comparer<object>.Create(CompareKeys)).ToList();
        }

        var page = request.Int("page") ?? 0;
        var size = request.Int("pageSize") is > 0 and var pageSize ? pageSize : 10;
        return (new JsonArray(list.Skip(page * size).Take(size).ToArray<JsonNode?>()), list.Count);
    }

    private static int CompareKeys(object a, object b) =>
        a is decimal x && b is decimal y ? x.CompareTo(y) : string.Compare(a.ToString(), b.ToString(), true, CultureInfo.InvariantCulture);

    /// <summary>
    /// A 400 carrying the failures as the app binds them to its form fields.
    /// </summary>
    public static IResult Invalid(params (string PropertyName, string ErrorMessage)[] failures) =>
        Results.Json(failures.Select(f => new { propertyName = f.PropertyName, errorMessage = f.ErrorMessage }), statusCode: 400);

    /// <summary>
    /// Logs what an add (before is null) or an edit changed in the named fields, as the audit trail shows it.
    /// </summary>
    public static void Audit(this Store store, JsonObject? doer, string table, JsonObject row, JsonObject? before, params string[] fields)
    {
        foreach (var field in fields.Where(f => before is null || before.Str(f) != row.Str(f)))
        {
            store.Add("Audit", new JsonObject
            {
                ["when"] = DateTime.Now,
                ["table"] = table,
                ["recordId"] = row.Num("id"),
                ["property"] = char.ToUpperInvariant(field[0]) + field[1..],
                ["value"] = row.Str(field) ?? "",
                ["doerId"] = doer?.Str("id"),
                ["actionId"] = before is null ? 1 : 2
            });
        }
    }

    public static JsonArray Array(IEnumerable<JsonNode?> items) => new(items.Select(item => item?.DeepClone()).ToArray());
}
