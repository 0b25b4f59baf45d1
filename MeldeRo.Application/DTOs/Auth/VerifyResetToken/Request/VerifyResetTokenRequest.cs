/*
 * Reset-token check request with no properties, so it carries no token.
 */
namespace MeldeRo.Application.DTOs.Auth.VerifyResetToken.Request;

public class VerifyResetTokenRequest
{
}
