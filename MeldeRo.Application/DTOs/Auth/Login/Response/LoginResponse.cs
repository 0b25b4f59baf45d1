/*
 * Login response with no properties; it serializes to an empty JSON object.
 */
namespace MeldeRo.Application.DTOs.Auth.Login.Response;

public class LoginResponse
{
}
