/*
 * Defines a closed list of employer business types as shared static instances, each pairing an
 * integer value with a display name that is handed to the Enumeration base constructor. Values run
 * from 1 to 20 with no gaps or repeats, so a new entry would take 21 without disturbing the
 * existing pairs.
 */
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Enums;

public class EmployerTypeOfBusiness : Enumeration
{
    /// <summary>
    /// The public parameterless constructor calls the base's parameterless constructor, so an
    /// instance made this way gets no value or name from this class.
    /// </summary>
    public EmployerTypeOfBusiness() { }

    /// <summary>
    /// Passes the value and name straight to the base. Because it is public, code elsewhere can
    /// build instances outside the listed set, and these are separate objects from the static
    /// fields even when their numbers match.
    /// </summary>
    public EmployerTypeOfBusiness(int value, string name)
        : base(value, name) { }

    /// <summary>
    /// The listed and unlisted variants here and at values 9 and 10 use an en dash in their names,
    /// so exact text matching needs that character rather than a hyphen.
    /// </summary>
    public static readonly EmployerTypeOfBusiness PUBLIC_LIMITED_COMPANY_PLC_LISTED = new (1, "Public limited company (PLC) – listed");
	public static readonly EmployerTypeOfBusiness PUBLIC_LIMITED_COMPANY_PLC_UNLISTED = new (2, "Public limited company (PLC) – unlisted");
	public static readonly EmployerTypeOfBusiness PRIVATE_LIMITED_COMPANY_BY_SHARE = new (3, "Private limited company by share");
	public static readonly EmployerTypeOfBusiness PRIVATE_UNLIMITED_COMPANY = new (4, "Private unlimited company");
	public static readonly EmployerTypeOfBusiness EUROPEAN_ECONOMIC_INTEREST_GROUPINGS_GP04 = new (5, "European Economic Interest Groupings ( GP04 )");
	public static readonly EmployerTypeOfBusiness LIMITED_LIABILITY_PARTNERSHIP = new (6, "Limited liability partnership");
	public static readonly EmployerTypeOfBusiness LIMITED_PARTNERSHIP = new (7, "Limited partnership");
	public static readonly EmployerTypeOfBusiness EUROPEAN_PUBLIC_BUSINESSES = new (8, "European public businesses");
	public static readonly EmployerTypeOfBusiness INTERNATIONAL_COMPANIES_LISTED = new (9, "International companies – listed");
	public static readonly EmployerTypeOfBusiness INTERNATIONAL_COMPANIES_UNLISTED = new (10, "International companies – unlisted");
	public static readonly EmployerTypeOfBusiness REGISTERED_CHARITY = new (11, "Registered charity");
	public static readonly EmployerTypeOfBusiness HOUSING_ASSOCIATION = new (12, "Housing association");
	public static readonly EmployerTypeOfBusiness REGISTERED_SOCIETY = new (13, "Registered society");
	public static readonly EmployerTypeOfBusiness ROYAL_CHARTER = new (14, "Royal Charter");
	public static readonly EmployerTypeOfBusiness TRADE_UNION = new (15, "Trade union");
	public static readonly EmployerTypeOfBusiness NHS_FOUNDATION_TRUST = new (16, "NHS Foundation Trust");
	public static readonly EmployerTypeOfBusiness PRIVATE_LIMITED_COMPANY_BY_GUARANTEE_NO_SHARE_CAPITAL = new (17, "Private limited company by guarantee (no share capital)");
	public static readonly EmployerTypeOfBusiness OTHER_UK_STATE_OWNED = new (18, "Other UK State Owned");
	public static readonly EmployerTypeOfBusiness FOREIGN_STATE_OWNED = new (19, "Foreign State Owned");
	public static readonly EmployerTypeOfBusiness INDEPENDENT_SCHOOL = new (20, "Independent school");
}
