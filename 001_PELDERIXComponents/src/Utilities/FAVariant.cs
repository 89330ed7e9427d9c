/*
 * Defines three fixed style variants as Enumeration instances, each pairing a number with a style
 * name.
 */
using PELDERIX.Library.Abstracts;

namespace PELDERIX.Components.Utilities;

public class FAVariant : Enumeration
{
    public static readonly FAVariant Primary = new FAVariant(1, "primary-style");
    public static readonly FAVariant Secondary = new FAVariant(2, "secondary-style");
    public static readonly FAVariant Tertiary = new FAVariant(3, "tertiary-style");

    public FAVariant()
    {
    }

    public FAVariant(int value, string name) : base(value, name)
    {
    }
}
