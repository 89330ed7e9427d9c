/*
 * Static helpers over claims. The Get methods pull one named claim's value from an identity. The
 * Is extension methods each test a principal against one fixed role name.
 */
using System.Security.Claims;

namespace PELDERIX.ClientServices.Web.Client.Services;

public static class ClaimsService
{
    private const string AZURE_ID_CLAIM_TYPE = "http://schemas.microsoft.com/identity/claims/objectidentifier";
    private const string AZURE_FIRSTNAME_CLAIM_TYPE = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/givenname";
    private const string AZURE_SURNAME_CLAIM_TYPE = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/surname";
    private const string IDENTITY_USERNAME_CLAIM_TYPE = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name";
    private const string EMAIL_CLAIM_TYPE = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress";

    /// <summary>
    /// Each Get method uses Single, so it throws InvalidOperationException when the claim is absent
    /// or appears more than once. Callers must know the claim is present.
    /// </summary>
    public static string GetAzureId(ClaimsIdentity claimsIdentity)
      => claimsIdentity.Claims.Single(x => x.Type == AZURE_ID_CLAIM_TYPE).Value;

    public static string GetUsername(ClaimsIdentity claimsIdentity)
      => claimsIdentity.Claims.Single(x => x.Type == IDENTITY_USERNAME_CLAIM_TYPE).Value;

    public static string GetEmail(ClaimsIdentity claimsIdentity)
      => claimsIdentity.Claims.Single(x => x.Type == EMAIL_CLAIM_TYPE).Value;

    public static string GetFirstname(ClaimsIdentity claimsIdentity)
      => claimsIdentity.Claims.Single(x => x.Type == AZURE_FIRSTNAME_CLAIM_TYPE).Value;

    public static string GetSurname(ClaimsIdentity claimsIdentity)
      => claimsIdentity.Claims.Single(x => x.Type == AZURE_SURNAME_CLAIM_TYPE).Value;

    /// <summary>
    /// Checks go through ClaimsPrincipal.IsInRole. They use the same role names that
    /// CurrentUserService checks, such as Admin and Super Admin.
    /// </summary>
    public static bool IsViewOwn(this ClaimsPrincipal claimsPrincipal)
        => claimsPrincipal.IsInRole("View Own");

    public static bool IsSuperAdmin(this ClaimsPrincipal claimsPrincipal)
        => claimsPrincipal.IsInRole("Super Admin");

    public static bool IsEditOwn(this ClaimsPrincipal claimsPrincipal)
        => claimsPrincipal.IsInRole("Edit Own");

    public static bool IsAdmin(this ClaimsPrincipal claimsPrincipal)
        => claimsPrincipal.IsInRole("Admin");
}
