/*
 * Serves the "/error" page to users who pass the "IsEnabled" authorization policy and turns an
 * HTTP status code into a message shown to them.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using System.Net;

namespace PELDERIX.ClientServices.Web.Client.Pages
{
    [Authorize(Policy = "IsEnabled")]
    [Route("/error")]
    public partial class Error
    {
        /// <summary>
        /// Blazor fills this after construction, so it is still null inside the constructor.
        /// </summary>
        [Inject]
        NavigationManager _navigationManager { get; set; }

        // Method to convert HTTP status code to a readable description
        private string GetStatusCodeDescription(int statusCode)
        {
            // Casting any int succeeds, even an undefined code, so 401 gives the permission
            // message, 404 the not-found message, and 500 or 999 fall to the generic text.
            return ((HttpStatusCode)statusCode) switch
            {
                HttpStatusCode.Unauthorized => "You do not have permission to access this resource.",
                HttpStatusCode.NotFound => "The requested resource could not be found.",
                _ => "You have encountered an unexpected error.",
            };
        }
    }
}
