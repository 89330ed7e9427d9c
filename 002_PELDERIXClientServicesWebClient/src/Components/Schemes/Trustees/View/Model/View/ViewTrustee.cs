/*
 * Holds one trustee row from the trustee list: scheme and contact ids and names, contact email,
 * and whether the contact chairs the board.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.Trustees.View.Model.View
{
    public class ViewTrustee
    {
        public class Response
        {
            public int SchemeId { get; set; }
            public int ContactId { get; set; }
            public string Fullname { get; set; }
            public string SchemeName { get; set; }
            public int SchemePSRNumber { get; set; }
            public string ContactFirstname { get; set; }
            public string ContactSurname { get; set; }
            /// <summary>
            /// Joins first name and surname with one space; a null part concatenates as empty, so a
            /// missing surname leaves a trailing space.
            /// </summary>
            public string ContactFullname => ContactFirstname + ' ' + ContactSurname;
            public string ContactEmail { get; set; }
            public bool ChairOfBoard { get; set; }
        }
    }
}
