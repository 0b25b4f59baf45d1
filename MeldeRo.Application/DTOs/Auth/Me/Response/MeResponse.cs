/*
 * Current-user response with no properties, so it carries no user data.
 */
namespace MeldeRo.Application.DTOs.Auth.Me.Response;

public class MeResponse
{
}
