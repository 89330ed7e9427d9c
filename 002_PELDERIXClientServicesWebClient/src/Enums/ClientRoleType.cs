/*
 * Lists client role types as static Enumeration instances numbered 1 to 7, each pairing an integer
 * value with the display name handed to the base constructor.
 */
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Enums
{
    public class ClientRoleType: Enumeration
    {
        /// <summary>
        /// Builds an instance without passing a value or name to the base.
        /// </summary>
        public ClientRoleType() { }
        public ClientRoleType(int value, string name) : base(value, name) { }

        public static readonly ClientRoleType SCHEME_ACTUARY = new(1, "Scheme Actuary");
        public static readonly ClientRoleType ACTUARIAL = new(2, "Actuarial");
        public static readonly ClientRoleType ADMINISTRATOR = new(3, "Administrator");
        public static readonly ClientRoleType INVESTMENT = new(4, "Investment");
        public static readonly ClientRoleType FINANCIAL_WELLBEING = new(5, "Financial Wellbeing");
        public static readonly ClientRoleType DC = new(6, "DC");
        public static readonly ClientRoleType SECRETARIAL_CONSULTING = new(7, "Secretarial/Consulting");
    }
}
