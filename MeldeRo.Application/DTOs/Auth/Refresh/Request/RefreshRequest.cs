/*
 * Refresh request with no properties; it serializes to an empty JSON object.
 */
namespace MeldeRo.Application.DTOs.Auth.Refresh.Request;

public class RefreshRequest
{
}
