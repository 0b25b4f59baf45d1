/*
 * UpdateOrderErpCodeResponse has no members; it serializes to an empty object.
 */
namespace MeldeRo.Application.DTOs.Order.UpdateOrderErpCode.Response;

public class UpdateOrderErpCodeResponse
{
}
