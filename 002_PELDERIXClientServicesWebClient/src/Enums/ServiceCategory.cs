/*
 * Lists seven service categories as static instances valued 1 to 7, with each number and display
 * name going to the Enumeration base.
 */
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Enums;
public class ServiceCategory : Enumeration
{
    public ServiceCategory() { }

    public ServiceCategory(int value, string name)
        :base(value, name) { }

    public static readonly ServiceCategory TRUSTEE_ACTUARIAL = new(1, "Trustee Actuarial");
    /// <summary>
    /// The stored name ends in a space, so an exact match against this text has to include it.
    /// </summary>
    public static readonly ServiceCategory SECRETARIAL_AND_GOVERNANCE = new(2, "Secretarial and governance ");
    public static readonly ServiceCategory ADMINISTRATION = new(3, "Administration");
    public static readonly ServiceCategory EMPLOYER_ACTUARIAL = new(4, "Employer actuarial");
    public static readonly ServiceCategory INVESTMENT = new(5, "Investment");
    public static readonly ServiceCategory DC = new(6, "DC");
    public static readonly ServiceCategory FINANCIAL_WELLBEING = new(7, "Financial Wellbeing");
}
