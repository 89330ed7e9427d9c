/*
 * Holds one contact's details for display: contact channels, address lines, notes, two invitation
 * flags, whether it can be deleted and the employers it is linked to. The list responses and the
 * contact sidebar reuse this shape.
 */
using System.Collections.Generic;
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View;

#nullable enable
namespace PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.View;

public class ViewContact
{
    public class Response
    {
        public int Id { get; set; }
        public string Firstname { get; set; } = null!;
        public string Surname { get; set; } = null!;
        public string? Email { get; set; }
        public string? Mobile { get; set; }
        public string? OtherPhone { get; set; }
        public string? Address1 { get; set; }
        public string? Address2 { get; set; }
        public string? Address3 { get; set; }
        public string? Postcode { get; set; }
        public string? AdditionalNotes { get; set; }
        public bool InviteToClientConference { get; set; }
        public bool InviteToSocialEvents { get; set; }
        /// <summary>
        /// Computed on each read and never stored. "Ann" and "Lee" give "Ann Lee". A null part
        /// becomes empty in the interpolation, which leaves a stray space.
        /// </summary>
        public string Fullname { get => $"{Firstname} {Surname}"; }
        public bool CanBeDeleted { get; set; }
        public IEnumerable<ViewEmployer.Response>? ContactsEmployers { get; set; }
    }
}
