/*
 * Pairs an order Id with the ErpCode string for an update.
 */
namespace MeldeRo.Application.DTOs.Order.UpdateOrderErpCode.Request;

public class UpdateOrderErpCodeRequest
{
    public int Id { get; set; }
    public string ErpCode { get; set; }
}
