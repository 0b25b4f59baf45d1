/*
 * Sends JSON and multipart HTTP calls and folds the outcome into one RestApiResponse. The four
 * verb methods turn Body into JSON content and UploadFileAsync builds a form; all hand off to
 * SendAsync, which builds the URL and headers, sends, reads the body as text and only then judges
 * success and deserializes.
 */
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using MeldeRo.Application.Helpers;

namespace MeldeRo.Infrastructure.Helpers;

/// <summary>
/// Sends on the caller's HttpClient. Bodies are written with the property names as the callers
/// spell them and replies are read case-insensitively. A non-success status, an unreadable body or
/// a transport error comes back as a response with IsSuccess false and ErrorMessage set.
/// </summary>
public class RestApiHelper : IRestApiHelper
{
    /// <summary>
    /// Kept static so the serializer's cached type data is built once; default settings also write
    /// null properties as JSON null.
    /// </summary>
    private static readonly JsonSerializerOptions WriteOptions = new();
    private static readonly JsonSerializerOptions ReadOptions = new() { PropertyNameCaseInsensitive = true };

    /// <summary>
    /// Any non-null Body goes out as JSON for every verb, GET and DELETE included.
    /// </summary>
    public Task<RestApiResponse<T>> GetAsync<T>(HttpClient client, RestApiRequest request, CancellationToken cancellationToken = default)
        => SendAsync<T>(client, HttpMethod.Get, request, ToJson(request.Body), cancellationToken);

    public Task<RestApiResponse<T>> PostAsync<T>(HttpClient client, RestApiRequest request, CancellationToken cancellationToken = default)
        => SendAsync<T>(client, HttpMethod.Post, request, ToJson(request.Body), cancellationToken);

    public Task<RestApiResponse<T>> PutAsync<T>(HttpClient client, RestApiRequest request, CancellationToken cancellationToken = default)
        => SendAsync<T>(client, HttpMethod.Put, request, ToJson(request.Body), cancellationToken);

    public Task<RestApiResponse<T>> DeleteAsync<T>(HttpClient client, RestApiRequest request, CancellationToken cancellationToken = default)
        => SendAsync<T>(client, HttpMethod.Delete, request, ToJson(request.Body), cancellationToken);

    public Task<RestApiResponse<T>> UploadFileAsync<T>(HttpClient client, RestApiFileRequest request, CancellationToken cancellationToken = default)
    {
        // When SendAsync disposes its request message, this content and the caller's FileStream
        // are disposed with it.
        var file = new StreamContent(request.FileStream);
        if (!string.IsNullOrEmpty(request.ContentType))
            file.Headers.ContentType = new MediaTypeHeaderValue(request.ContentType);

        var form = new MultipartFormDataContent { { file, request.FileFieldName, request.FileName } };
        return SendAsync<T>(client, HttpMethod.Post, request, form, cancellationToken);
    }

    /// <summary>
    /// A null body yields no content at all rather than a JSON null.
    /// </summary>
    private static HttpContent? ToJson(object? body) =>
        body is null ? null : new StringContent(JsonSerializer.Serialize(body, WriteOptions), Encoding.UTF8, "application/json");

    private static async Task<RestApiResponse<T>> SendAsync<T>(HttpClient client, HttpMethod method, RestApiRequest request, HttpContent? content, CancellationToken cancellationToken)
    {
        // Created before the try so values set before a failure, such as StatusCode, stay on the
        // returned result.
        var result = new RestApiResponse<T>();
        try
        {
            // Keys and values are escaped, so {"a b": "x&y"} becomes "?a%20b=x%26y"; a non-null
            // empty map still adds a bare "?".
            var endpoint = request.QueryString is null
                ? request.Endpoint
                : request.Endpoint + "?" + string.Join("&", request.QueryString.Select(q => $"{Uri.EscapeDataString(q.Key)}={Uri.EscapeDataString(q.Value)}"));

            using var message = new HttpRequestMessage(method, endpoint) { Content = content };
            // TryAddWithoutValidation skips format checks but returns false and drops a content
            // header such as Content-Type here.
            foreach (var header in request.Headers ?? new Dictionary<string, string>())
                message.Headers.TryAddWithoutValidation(header.Key, header.Value);

            using var response = await client.SendAsync(message, cancellationToken);
            result.StatusCode = (int)response.StatusCode;
            // Read before the success check so the error message can quote the body.
            result.RawContent = await response.Content.ReadAsStringAsync(cancellationToken);
            result.IsSuccess = response.IsSuccessStatusCode;

            // Success means a 2xx status; a 404 Not Found with body {} gives "404 Not Found: {}",
            // and a 2xx with a blank body leaves Data at its default.
            if (!result.IsSuccess)
                result.ErrorMessage = $"{result.StatusCode} {response.ReasonPhrase}: {result.RawContent}";
            else if (!string.IsNullOrWhiteSpace(result.RawContent))
                result.Data = JsonSerializer.Deserialize<T>(result.RawContent, ReadOptions)!;
        }
        catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
        {
            // Reached for transport errors, HttpClient timeouts and bad JSON; a 200 with
            // unreadable JSON keeps StatusCode and RawContent but ends with IsSuccess false, while
            // a cancellation the caller asked for propagates.
            result.IsSuccess = false;
            result.ErrorMessage = ex.Message;
        }

        return result;
    }
}
