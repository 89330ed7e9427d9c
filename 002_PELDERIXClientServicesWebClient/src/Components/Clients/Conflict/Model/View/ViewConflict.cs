/*
 * Holds one conflict row from the API; Id is used to build the delete URI, and the names and email
 * fill the table cells.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Clients.Conflict.Model.View
{
    public class ViewConflict
    {
        public class Response
        {
            public int Id { get; set; }
            public string UserId { get; set; }
            public string Firstname { get; set; }
            public string Surname { get; set; }
            public string Email { get; set; }
            public int ClientId { get; set; }
        }
    }
}
