/*
 * Holds named hex colour strings as public static fields for other code to use as colour values.
 */
namespace PELDERIX.Components.Utilities;

public static class FAColours
{
    /// <summary>
    /// These fields are not readonly, so an assignment anywhere changes the colour for every later
    /// reader.
    /// </summary>
    public static string Black = "#000000";
    public static string White = "#ffffff";
    public static string DarkFABlue = "#003f72";
    public static string MediumFABlue = "#00aeef";
    public static string LightFABlue = "#e6f4ff";
    public static string MediumFAOrange = "#f9cb00";
    public static string MediumFAGreen = "#35ab6a";
    public static string LightFAGreen = "#daf0e4";
    public static string DarkFAYellow = "#8a6d3b";
    public static string MediumFAYellow = "#ed7d31";
    public static string LightFAYellow = "#fff3cd";
    public static string MediumFARed = "#bf3850";
    public static string LightFARed = "#f2dede";
    public static string MediumFAPurple = "#77216f";
}
