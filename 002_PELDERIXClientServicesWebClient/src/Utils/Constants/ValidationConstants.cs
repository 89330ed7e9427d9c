/*
 * Holds the file size limit; 52428800 equals 50 × 1024 × 1024.
 */
namespace PELDERIX.ClientServices.Web.Client.Utils.Constants;

public static class ValidationConstants
{
    public const long MAX_FILE_SIZE = 52428800;
}
