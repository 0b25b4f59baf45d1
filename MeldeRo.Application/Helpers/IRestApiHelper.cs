/*
 * Declares generic REST calls that each take the caller's HttpClient and a request description and
 * return the body typed as T inside RestApiResponse.
 */
using System.Net.Http;

namespace MeldeRo.Application.Helpers;

public interface IRestApiHelper
{
    Task<RestApiResponse<T>> GetAsync<T>(HttpClient client, RestApiRequest request, CancellationToken cancellationToken = default);
    Task<RestApiResponse<T>> PostAsync<T>(HttpClient client, RestApiRequest request, CancellationToken cancellationToken = default);
    Task<RestApiResponse<T>> PutAsync<T>(HttpClient client, RestApiRequest request, CancellationToken cancellationToken = default);
    Task<RestApiResponse<T>> DeleteAsync<T>(HttpClient client, RestApiRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// File upload takes RestApiFileRequest instead of RestApiRequest, the type shared by the four
    /// verb methods above.
    /// </summary>
    Task<RestApiResponse<T>> UploadFileAsync<T>(HttpClient client, RestApiFileRequest request, CancellationToken cancellationToken = default);
}
