/*
 * Defines six scheme types as static instances valued 1 to 6: by their display names, two defined
 * benefit, one hybrid and three defined contribution variants.
 */
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Enums;

public class SchemeType : Enumeration
{
    public SchemeType() { }

    /// <summary>
    /// Forwards the value and name to the base unchanged.
    /// </summary>
    public SchemeType(int value, string name)
        : base(value, name) { }

    public static readonly SchemeType DB_SINGLE_EMPLOYER = new (1, "DB (single employer)");
    public static readonly SchemeType DB_MULTI_EMPLOYER = new (2, "DB (multi-employer)");
    public static readonly SchemeType HYBRID = new (3, "Hybrid (DB and DC)");
    public static readonly SchemeType DC_TRUST = new (4, "DC (trust)");
    public static readonly SchemeType DC_MASTER_TRUST = new (5, "DC (master trust)");
    public static readonly SchemeType DC_CONTRACT = new (6, "DC (contract)");	
}
