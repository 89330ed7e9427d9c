/*
 * Defines the fixed Action instances, each passing an integer value and a past-tense display name
 * to the Enumeration base: 1 Created, 2 Updated, 3 Deleted.
 */
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Enums
{
    public class Action : Enumeration
    {
        public Action() { }
        public Action(int value, string name) : base(value, name)
        {
        }

        public static readonly Action CREATE = new(1, "Created");
        public static readonly Action UPDATE = new(2, "Updated");
        public static readonly Action DELETE = new(3, "Deleted");
    }
}
