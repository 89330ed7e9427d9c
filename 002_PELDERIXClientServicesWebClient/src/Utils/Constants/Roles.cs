/*
 * Holds the role names as display strings with spaces, so role checks must match these exact
 * values.
 */
namespace PELDERIX.ClientServices.Web.Client.Utils.Constants;

public static class Roles
{
    public const string SUPERADMIN = "Super Admin";
    public const string ADMIN = "Admin";
    public const string EDITOWN = "Edit Own";
    public const string VIEWOWN = "View Own";
    public const string CLIENTVERIFIER = "Client Verifier";
}
