/*
 * Refresh response with no properties; it serializes to an empty JSON object.
 */
namespace MeldeRo.Application.DTOs.Auth.Refresh.Response;

public class RefreshResponse
{
}
