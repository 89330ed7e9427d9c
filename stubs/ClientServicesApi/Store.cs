// Stand-in for the Client Services API's database: tables of JSON rows, kept in memory and started from seed.json.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ClientServicesApi;

public class Store
{
    private readonly Dictionary<string, List<JsonObject>> _tables = new(StringComparer.OrdinalIgnoreCase);
    private int _lastId;

    public Store(string seedFile)
    {
        var seed = JsonNode.Parse(File.ReadAllText(seedFile))!.AsObject();
        foreach (var (table, rows) in seed)
        {
            foreach (var row in rows!.AsArray())
            {
                Add(table, row!.AsObject().DeepClone().AsObject());
            }
        }
    }

    public List<JsonObject> Table(string name)
    {
        if (!_tables.TryGetValue(name, out var rows))
        {
            _tables[name] = rows = new List<JsonObject>();
        }
        return rows;
    }

    /// <summary>
    /// Stores the row, giving it the next id unless it has one, and returns it.
    /// </summary>
    public JsonObject Add(string table, JsonObject row)
    {
        if (row["id"] is null || row["id"]!.ToString() is "" or "0")
        {
            row["id"] = ++_lastId;
        }
        else if (row["id"]!.GetValueKind() == JsonValueKind.Number)
        {
            _lastId = Math.Max(_lastId, row["id"]!.GetValue<int>());
        }
        Table(table).Add(row);
        return row;
    }

    public JsonObject? Find(string table, object? id) =>
        Table(table).FirstOrDefault(row => row["id"]?.ToString() == id?.ToString());

    public IEnumerable<JsonObject> Where(string table, string field, object? value) =>
        Table(table).Where(row => string.Equals(row[field]?.ToString(), value?.ToString(), StringComparison.OrdinalIgnoreCase));

    public bool Remove(string table, object? id) => Table(table).RemoveAll(row => row["id"]?.ToString() == id?.ToString()) > 0;
}
