/*
 * Client-side shape of one audit log entry as read from the audit API, with the user who made the
 * change nested as Doer.
 */
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Components.AuditTrail.Model.View
{
    public class ViewLog
    {
        public class Response
        {
            public int Id { get; set; }
            public DateTime When { get; set; }
            public string Table { get; set; } = null!;
            public int? RecordId { get; set; }
            public string Property { get; set; } = null!;
            public string Value { get; set; } = null!;
            public string DoerId { get; set; } = null!;
            public int ActionId { get; set; }

            /// <summary>
            /// Has no setter and is worked out on each read by looking up ActionId in the Action
            /// enumeration; AuditTrail displays its Name.
            /// </summary>
            public Enums.Action Action => Enumeration.FromValue<Enums.Action>(ActionId);

            // Navigation properties
            public virtual Components.Management.Users.Model.View.ViewUser.Response Doer { get; set; } = null!;
        }
    }
}
