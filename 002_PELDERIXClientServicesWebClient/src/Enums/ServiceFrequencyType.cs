/*
 * Offers two service frequencies as static instances: value 1 for yearly and value 2 for once per
 * three-year cycle.
 */
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Enums;
public class ServiceFrequencyType : Enumeration
{
    public ServiceFrequencyType() { }

    public ServiceFrequencyType(int value, string name)
        :base(value, name) { }

    public static readonly ServiceFrequencyType YEARLY = new(1, "Yearly");
    public static readonly ServiceFrequencyType PER_3_YEAR_CYCLE = new(2, "Per 3 year cycle");
}
