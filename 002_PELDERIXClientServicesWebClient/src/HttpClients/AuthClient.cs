/*
 * Typed HTTP client that passes its HttpClient to FAHttpClientWrapper and keeps the same instance
 * in its own HttpClient property.
 */
namespace PELDERIX.ClientServices.Web.Client.HttpClients
{
    public class AuthClient : FAHttpClientWrapper
    {
        public AuthClient(HttpClient httpClient)
            : base(httpClient)
        {
            HttpClient = httpClient;
        }

        public HttpClient HttpClient { get; }
    }
}
