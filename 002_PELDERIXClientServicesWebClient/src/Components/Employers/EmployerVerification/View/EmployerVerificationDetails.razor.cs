/*
 * Code-behind for a Blazor component that requires the IsEnabled authorization policy and holds
 * one employer response given to it by its parent.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerVerification.View
{
    [Authorize(Policy = "IsEnabled")]
    public partial class EmployerVerificationDetails
    {
        /// <summary>
        /// The parent component supplies this value as a component parameter, and nothing in this
        /// class assigns it or checks it for null.
        /// </summary>
        [Parameter]
        public ViewEmployer.Response _model { get; set; }
    }
}
