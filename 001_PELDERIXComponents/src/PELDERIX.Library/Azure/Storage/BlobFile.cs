namespace PELDERIX.Azure.Storage;

/// <summary>
/// A stored file as the API hands it back for download.
/// </summary>
public class BlobFile
{
    public string Name { get; set; } = "";

    public string Mime { get; set; } = "";

    public byte[] Data { get; set; } = Array.Empty<byte>();
}
