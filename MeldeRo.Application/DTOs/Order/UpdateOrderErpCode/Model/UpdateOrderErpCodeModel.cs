/*
 * Declares UpdateOrderErpCodeModel with no members, so instances carry no data.
 */
namespace MeldeRo.Application.DTOs.Order.UpdateOrderErpCode.Model;
public class UpdateOrderErpCodeModel
{
}
