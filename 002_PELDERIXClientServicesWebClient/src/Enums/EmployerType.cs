/*
 * Declares three employer types as static Enumeration instances, Advisor 1, Trustee 2 and Client
 * 3, each value handed to the base with its name.
 */
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Enums
{
    public class EmployerType: Enumeration
    {
        public EmployerType() { }
        public EmployerType(int value, string name) : base(value, name) { }

        public static readonly EmployerType ADVISOR = new(1, "Advisor");
        public static readonly EmployerType TRUSTEE = new(2, "Trustee");
        public static readonly EmployerType CLIENT = new(3, "Client");
    }
}
