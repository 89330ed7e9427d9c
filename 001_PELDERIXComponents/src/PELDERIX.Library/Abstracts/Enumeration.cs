using System.Reflection;

namespace PELDERIX.Library.Abstracts;

/// <summary>
/// A class-based enumeration: each subclass declares its members as public static readonly fields.
/// </summary>
public abstract class Enumeration
{
    protected Enumeration()
    {
    }

    protected Enumeration(int value, string name)
    {
        Value = value;
        Name = name;
    }

    public int Value { get; private set; }

    public string Name { get; private set; } = "";

    public override string ToString() => Name;

    /// <summary>
    /// Every member of T, in the order they are declared.
    /// </summary>
    public static IEnumerable<T> GetAll<T>() where T : Enumeration =>
        typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly)
            .Where(field => field.FieldType == typeof(T))
            .Select(field => (T)field.GetValue(null)!);

    public static T FromValue<T>(int value) where T : Enumeration =>
        GetAll<T>().FirstOrDefault(item => item.Value == value)
        ?? throw new InvalidOperationException($"'{value}' is not a valid value in {typeof(T).Name}");

    public static T FromName<T>(string name) where T : Enumeration =>
        GetAll<T>().FirstOrDefault(item => string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase))
        ?? throw new InvalidOperationException($"'{name}' is not a valid name in {typeof(T).Name}");
}
