/*
 * Abstract base that holds one HttpClient and forwards GET, JSON GET and JSON POST calls to static
 * methods of FAHttpClientWrapperExtensions, passing itself and a flag for skipping failed-response
 * handling. Overloads that take an IBaseRequest first turn it into a query string on the given URI
 * with ToQueryString, then call the matching string-URI overload.
 */
using System.Net.Http.Json;
using PELDERIX.Library.Extensions.CustomMudBlazor.Requests;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;

namespace PELDERIX.ClientServices.Web.Client.HttpClients
{
    public abstract class FAHttpClientWrapper
    {
        public HttpClient HttpClient { get; }

        public FAHttpClientWrapper(HttpClient httpClient)
        {
            HttpClient = httpClient;
        }

        public async Task<HttpResponseMessage> GetAsync(string requestUri, bool ignoreFailedResponseHandling = false) => await FAHttpClientWrapperExtensions.GetAsync(this, requestUri, ignoreFailedResponseHandling);
        /// <summary>
        /// Unlike the JSON overload below, this one takes no flag and always passes false.
        /// </summary>
        public async Task<HttpResponseMessage> GetAsync(string uri, IBaseRequest request) => await GetAsync(request.ToQueryString(uri), false);
        public async Task<TValue> GetFromJsonAsync<TValue>(string requestUri, bool ignoreFailedResponseHandling = false) => await FAHttpClientWrapperExtensions.GetFromJsonAsync<TValue>(this, requestUri, ignoreFailedResponseHandling);
        public async Task<TValue> GetFromJsonAsync<TValue>(string uri, IBaseRequest request, bool ignoreFailedResponseHandling = false) => await GetFromJsonAsync<TValue>(request.ToQueryString(uri), ignoreFailedResponseHandling);
        public async Task<HttpResponseMessage> PostAsJsonAsync<TValue>(string requestUri, TValue value, bool ignoreFailedResponseHandling = false) => await FAHttpClientWrapperExtensions.PostAsJsonAsync<TValue>(this, requestUri, value, ignoreFailedResponseHandling);

    }
}
