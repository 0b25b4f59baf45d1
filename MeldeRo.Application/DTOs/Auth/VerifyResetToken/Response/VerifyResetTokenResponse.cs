/*
 * Reset-token check response with no properties, so it reports no result.
 */
namespace MeldeRo.Application.DTOs.Auth.VerifyResetToken.Response;

public class VerifyResetTokenResponse
{
}
