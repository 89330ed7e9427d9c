/*
 * Lists the offices as eight static instances valued 1 to 8, and each value and name is passed
 * through to the Enumeration base.
 */
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Enums;

public class Office : Enumeration
{
    public Office() { }

    /// <summary>
    /// This constructor is public, so instances beyond the eight listed can be built, and they are
    /// distinct objects from the static fields.
    /// </summary>
    public Office(int value, string name)
        : base(value, name) { }

    public static readonly Office LEEDS = new(1, "Leeds");
    public static readonly Office MANCHESTER = new(2, "Manchester");
    public static readonly Office BASINGSTOKE = new(3, "Basingstoke");
    public static readonly Office TONBRIDGE = new(4, "Tonbridge");
    public static readonly Office PETERBOROUGH = new(5, "Peterborough");
    public static readonly Office CENTRAL_DC = new(6, "Central DC");
    public static readonly Office CENTRAL_INVESTMENT = new(7, "Central Investment");
    public static readonly Office CENTRAL_FW = new(8, "Central FW");
}
