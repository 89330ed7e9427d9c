/*
 * Builds a policy admitting only authenticated users holding an IsEnabled claim whose value is
 * exactly True, case included.
 */
using Microsoft.AspNetCore.Authorization;

namespace PELDERIX.ClientServices.Web.Client.Authorization.Policies;

public class Policies
{
    public const string IS_ENABLED = "IsEnabled";

    public static AuthorizationPolicy IsEnabledPolicy()
    {
        return new AuthorizationPolicyBuilder()
            .RequireAuthenticatedUser()
            .RequireClaim(IS_ENABLED, "True")
            .Build();
    }
}
