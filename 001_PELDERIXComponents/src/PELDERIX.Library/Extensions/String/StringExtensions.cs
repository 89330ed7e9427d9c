namespace PELDERIX.Library.Extensions.String;

public static class StringExtensions
{
    /// <summary>
    /// An IRIS client code is made of letters and digits only.
    /// </summary>
    public static bool IsValidIrisCode(this string value) =>
        !string.IsNullOrWhiteSpace(value) && value.All(char.IsLetterOrDigit);
}
