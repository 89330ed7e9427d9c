/*
 * Carries a user's enabled flag and role claim strings, the latter defaulting to an empty list.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Management.Users.Model.UserClaims;
public class GetUserClaims
{
    public class Response
    {
        public bool IsEnabled { get; set; }
        public IEnumerable<string> RoleClaims { get; set; } = new List<string>();
    }
}
