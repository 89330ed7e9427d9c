/*
 * Wraps the HttpClient held by FAHttpClientWrapper so failed responses become exceptions. The GET
 * helpers throw HttpRequestException carrying the status code unless the status is successful or
 * the caller sets ignoreFailedResponseHandling. The query overloads build the URL with
 * QueryHelpers.AddQueryString and delegate to the plain overloads. The JSON readers sit on top of
 * GetAsync.
 */
using PELDERIX.ClientServices.Web.Client.HttpClients;
using Microsoft.AspNetCore.WebUtilities;
using System.Net.Http.Json;

namespace PELDERIX.ClientServices.Web.Client.Utils.Extensions;

public static class FAHttpClientWrapperExtensions
{
    public static async Task<HttpResponseMessage> GetAsync(this FAHttpClientWrapper faHttpClient, string? requestUri, bool ignoreFailedResponseHandling = false)
    {
        HttpResponseMessage response = await faHttpClient.HttpClient.GetAsync(requestUri);

        return response.IsSuccessStatusCode || ignoreFailedResponseHandling
            ? response
            : throw new HttpRequestException(null, null, response.StatusCode);
    }

    public static async Task<HttpResponseMessage> GetAsync(this FAHttpClientWrapper faHttpClient, string? requestUri, Dictionary<string, string?> queryParams, bool ignoreFailedResponseHandling = false)
    {
        var query = QueryHelpers.AddQueryString(requestUri, queryParams);
        return await GetAsync(faHttpClient, query, ignoreFailedResponseHandling);
    }

    public static async Task<TValue?> GetFromJsonAsync<TValue>(this FAHttpClientWrapper faHttpClient, string? requestUri, bool ignoreFailedResponseHandling = false)
    {
        var response = await GetAsync(faHttpClient, requestUri, ignoreFailedResponseHandling);
        // A failed status reaches this point only when the ignore flag is set, and then the body
        // is not read and default is returned. For example, a 404 with the flag yields null for a
        // reference type.
        return response.IsSuccessStatusCode ? await response.Content.ReadFromJsonAsync<TValue>().ConfigureAwait(false) : default;
    }

    public static async Task<TValue?> GetFromJsonAsync<TValue>(this FAHttpClientWrapper faHttpClient, string? requestUri, Dictionary<string, string?> queryParams, bool ignoreFailedResponseHandling = false)
    {
        var query = QueryHelpers.AddQueryString(requestUri, queryParams);
        return await GetFromJsonAsync<TValue>(faHttpClient, query, ignoreFailedResponseHandling);
    }
    
    /// <summary>
    /// Posts an empty JSON object as the body.
    /// </summary>
    public static async Task<HttpResponseMessage> PostAsync(this FAHttpClientWrapper faHttpClient, string? requestUri, bool ignoreFailedResponseHandling = false) 
        => await faHttpClient.PostAsJsonAsync(requestUri, new { }, ignoreFailedResponseHandling);
    
    public static async Task<HttpResponseMessage> PostAsJsonAsync<TValue>(this FAHttpClientWrapper faHttpClient, string? requestUri, TValue? value, bool ignoreFailedResponseHandling = false)
    {
        var response = await faHttpClient.HttpClient.PostAsJsonAsync(requestUri, value);
        
        // A 400 Bad Request is returned rather than thrown, so callers can read its body. Other
        // failures throw unless the flag is set.
        return response.IsSuccessStatusCode || response.StatusCode == System.Net.HttpStatusCode.BadRequest || ignoreFailedResponseHandling
            ? response
            : throw new HttpRequestException(null, null, response.StatusCode);
    }
}
