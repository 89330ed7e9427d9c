/*
 * Declares three DPRole instances, Controller, Joint and Processor, valued 1 to 3, by passing each
 * value and name to the Enumeration base.
 */
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Enums
{
    public class DPRole: Enumeration
    {
        public DPRole() { }
        public DPRole(int value, string name) : base(value, name) { }

        public static readonly DPRole CONTROLLER = new(1, "Controller");
        public static readonly DPRole JOINT = new(2, "Joint");
        public static readonly DPRole PROCESSOR = new(3, "Processor");
    }
}
