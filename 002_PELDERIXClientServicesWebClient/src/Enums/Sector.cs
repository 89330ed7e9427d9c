/*
 * Provides twenty-one economic sector options as static readonly instances valued 1 to 21, each
 * created once during type initialisation and shared by every user. The display names are full
 * descriptive texts, some of them long, while the field names are short tags taken from an early
 * word of each text.
 */
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Enums;

public class Sector : Enumeration
{
    /// <summary>
    /// Builds an instance through the base's parameterless constructor only, and no value or name
    /// is supplied here.
    /// </summary>
    public Sector() { }

    /// <summary>
    /// Every listed sector is created through this constructor with a fixed value and name.
    /// </summary>
    public Sector(int value, string name)
        : base(value, name) { }

    public static readonly Sector AGRICULTURE = new(1, "Agriculture, Forestry and Fishing");
    public static readonly Sector MINING = new(2, "Mining and Quarrying");
    public static readonly Sector MANUFACTURING = new(3, "Manufacturing");
    public static readonly Sector ELECTRICITY = new(4, "Electricity, gas, steam and air conditioning supply");
    public static readonly Sector WATER_SUPPLY = new(5, "Water supply, sewerage, waste management and remediation activities");
    public static readonly Sector CONSTRUCTION = new(6, "Construction");
    public static readonly Sector WHOLESALE = new(7, "Wholesale and retail trade; repair of motor vehicles and motorcycles");
    public static readonly Sector TRANSPORTATION = new(8, "Transportation and storage");
    public static readonly Sector ACCOMODATION = new(9, "Accommodation and food service activities");
    public static readonly Sector INFORMATION = new(10, "Information and communication");
    public static readonly Sector FINANCIAL = new(11, "Financial and insurance activities");
    public static readonly Sector REAL_ESTATE = new(12, "Real estate activities");
    public static readonly Sector PROFESSIONAL = new(13, "Professional, scientific and technical activities");
    public static readonly Sector ADMINISTRATIVE = new(14, "Administrative and support service activities");
    public static readonly Sector PUBLIC = new(15, "Public administration and defence; compulsory social security");
    public static readonly Sector EDUCATION = new(16, "Education");
    public static readonly Sector HUMAN_HEALTH = new(17, "Human health and social work activities");
    public static readonly Sector ARTS = new(18, "Arts, entertainment and recreation");
    public static readonly Sector OTHER = new(19, "Other service activities");
    /// <summary>
    /// At value 20, this entry has the longest display name in the list, which matters wherever
    /// names are shown or stored at a fixed width.
    /// </summary>
    public static readonly Sector ACTIVITIES_HOUSEHOLD = new(20, "Activities of households as employers; undifferentiated goods- and services-producing activities of households for own use");
    /// <summary>
    /// Value 21 is the highest, so the values run from 1 to 21 without gaps or repeats.
    /// </summary>
    public static readonly Sector ACTIVITIES_EXTRATERRITORIAL = new(21, "Activities of extraterritorial organisations and bodies");
}
