/*
 * Typed result of a REST call: success flag, status code, parsed Data, raw body text and error
 * message.
 */
namespace MeldeRo.Application.Helpers;

public class RestApiResponse<T>
{
    public bool IsSuccess { get; set; }
    public int StatusCode { get; set; }
    public T Data { get; set; }
    public string RawContent { get; set; }
    public string ErrorMessage { get; set; }
}
