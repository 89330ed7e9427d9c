/*
 * Holds the fields an edit-contact form sends. Regenerate returns a new Request with every field
 * copied, and since the fields are strings, bools and an int, changing the copy leaves the source
 * unchanged.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Contacts.Edit.Model;

public class EditContact
{
    public class Request
    {
        /// <summary>
        /// Names the contact being edited. No rule in the contact validators checks it.
        /// </summary>
        public int Id { get; set; }
        public string? Firstname { get; set; }
        public string? Surname { get; set; }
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
        /// Copies field by field. A property added to Request must be added here too, or the copy
        /// comes back with its default value.
        /// </summary>
        public Request Regenerate()
        {
            return new Request
            {
                Id = Id,
                Firstname = Firstname,
                Surname = Surname,
                Email = Email,
                Mobile = Mobile,
                OtherPhone = OtherPhone,
                Address1 = Address1,
                Address2 = Address2,
                Address3 = Address3,
                Postcode = Postcode,
                AdditionalNotes = AdditionalNotes,
                InviteToClientConference = InviteToClientConference,
                InviteToSocialEvents = InviteToSocialEvents
            };
        }
    }
}
