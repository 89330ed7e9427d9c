/*
 * Declares the three email recipient kinds To, CC and BCC as static Enumeration instances valued
 * 1, 2 and 3, each with its display name.
 */
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Enums
{
    public class EmailRecipientType : Enumeration
    {
        public EmailRecipientType() { }
        public EmailRecipientType(int value, string name) : base(value, name) { }

        public static readonly EmailRecipientType TO = new(1, "To");
        public static readonly EmailRecipientType CC = new(2, "CC");
        public static readonly EmailRecipientType BCC = new(3, "BCC");
    }

}
