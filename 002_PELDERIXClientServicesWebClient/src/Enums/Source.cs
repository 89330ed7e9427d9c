/*
 * Defines two source options, direct contact at value 1 and referral at value 2, each passed to
 * the Enumeration base.
 */
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Enums;
public class Source : Enumeration
{
    public Source() { }

    public Source(int value, string name)
        :base(value, name) { }

    public static readonly Source DIRECTCONTACT = new(1, "Direct Contact");
    public static readonly Source REFERRED = new(2, "Referred");
}
