/*
 * Request model for uploading a file for a client: its name, raw bytes, extension, storage path,
 * MIME type and size.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Document.Model.Upload;

public class UploadDocument
{
    public class Request
    {
        public string? Name { get; set; }
        public byte[]? FileContent { get; set; }
        /// <summary>
        /// Extension, Path and MIME are declared non-nullable but start as null through null!, so
        /// they hold null until a caller assigns them.
        /// </summary>
        public string Extension { get; set; } = null!;

        public string Path { get; set; } = null!;

        public string MIME { get; set; } = null!;
        
        public long? FileSize { get; set; }
        
        public int ClientId { get; set; }
    }

}
