/*
 * Declares three client statuses as static Enumeration instances with values 1 to 3, Active,
 * Inactive and Pending, each value paired with its display name.
 */
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Enums
{
    public class ClientStatus : Enumeration
    {
        public ClientStatus() { }
        public ClientStatus(int value, string name) : base(value, name) { }

        public static readonly ClientStatus ACTIVE = new(1, "Active");
        public static readonly ClientStatus INACTIVE = new(2, "Inactive");
        public static readonly ClientStatus PENDING = new(3, "Pending");
    }
}
