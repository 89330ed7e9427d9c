/*
 * Request model that carries a document's id and an optional new name.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Document.Model.Edit;

public class EditDocument
{
    public class Request
    {
        public int Id { get; set; }
        public string? Name { get; set; }
        
    }
}
