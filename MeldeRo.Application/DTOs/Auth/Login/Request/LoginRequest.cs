/*
 * Login request with no properties; it serializes to an empty JSON object.
 */
namespace MeldeRo.Application.DTOs.Auth.Login.Request;

public class LoginRequest
{
}
