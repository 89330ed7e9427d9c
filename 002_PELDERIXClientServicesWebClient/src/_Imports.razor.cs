/*
 * Applies the IsEnabled authorization policy to this otherwise empty component class.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace PELDERIX.ClientServices.Web.Client;

[Authorize(Policy = "IsEnabled")]
public class _Imports : ComponentBase
{
}
