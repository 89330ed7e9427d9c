/*
 * Takes an already loaded GDPR view response as the _model parameter to render; access needs the
 * IsEnabled policy.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Clients.GDPR.View;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using PELDERIX.ClientServices.Web.Client.Components;
using PELDERIX.ClientServices.Web.Client.Components.Clients;
using static PELDERIX.ClientServices.Web.Client.Components.Clients.GDPR.View.Model.ViewGDPR;

[Authorize(Policy = "IsEnabled")]
public partial class GDPRDetails
{
    [Parameter] public Response _model { get; set; }
}
