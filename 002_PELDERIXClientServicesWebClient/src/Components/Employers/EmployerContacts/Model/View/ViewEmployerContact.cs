/*
 * Holds one contact row as returned by the server: its ids plus the name and email fields the
 * table shows.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerContacts.Model.View;

public class ViewEmployerContact
{
    public class Response
    {
        public int ContactId { get; set; }
        public int EmployerId { get; set; }
        public string Firstname { get; set; }
        public string Surname { get; set; }
        public string Email { get; set; }
    }
}
