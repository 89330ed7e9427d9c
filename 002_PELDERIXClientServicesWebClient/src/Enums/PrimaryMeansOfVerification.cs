/*
 * Enumerates the verification sources as thirteen static instances, valued 1 to 13 in declaration
 * order, each pairing a number with a display name held by the Enumeration base.
 */
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Enums;

public class PrimaryMeansOfVerification : Enumeration
{
    /// <summary>
    /// Nothing is set here, so the base's own parameterless constructor decides the resulting value
    /// and name.
    /// </summary>
    public PrimaryMeansOfVerification() { }

    /// <summary>
    /// This is the shared construction path for every static member below, and the arguments go
    /// unchanged to the base.
    /// </summary>
    public PrimaryMeansOfVerification(int value, string name)
        : base(value, name) { }

    public static readonly PrimaryMeansOfVerification SMARTSEARCH = new(1, "SmartSearch");
    public static readonly PrimaryMeansOfVerification ENGLAND_AND_WALES_CHARITIES_REGISTER = new(2, "England & Wales Charities Register");
    public static readonly PrimaryMeansOfVerification SCOTTISH_CHARITIES_REGISTER = new(3, "Scottish Charities Register");
    public static readonly PrimaryMeansOfVerification FCA_REGISTER = new(4, "FCA Register");
    public static readonly PrimaryMeansOfVerification MUTUALS_PUBLIC_REGISTER = new(5, "Mutuals Public Register");
    public static readonly PrimaryMeansOfVerification UK_STOCK_EXCHANGE = new(6, "UK Stock Exchange");
    public static readonly PrimaryMeansOfVerification OVERSEAS_STOCK_EXCHANGE = new(7, "Overseas Stock Exchange");
    public static readonly PrimaryMeansOfVerification OVERSEAS_COMPANY_REGISTER = new(8, "Overseas company register");
    public static readonly PrimaryMeansOfVerification HOUSING_ASSOCIATION_REGISTER = new(9, "Housing Association register");
    public static readonly PrimaryMeansOfVerification TRADE_UNION_REGISTER = new(10, "Trade Union register");
    public static readonly PrimaryMeansOfVerification NHS_REGISTER = new(11, "NHS register");
    public static readonly PrimaryMeansOfVerification OTHER_GOV_UK_LIST = new(12, "Other gov.uk List");
    /// <summary>
    /// OTHER holds the highest value, 13, so a new entry would take 14. Renumbering instead would
    /// change the value tied to the existing names.
    /// </summary>
    public static readonly PrimaryMeansOfVerification OTHER = new(13, "Other");
}
