/*
 * ListOrderStatusRequest declares no properties, so listing takes no filters.
 */
namespace MeldeRo.Application.DTOs.OrderStatus.ListOrderStatus.Request;

public class ListOrderStatusRequest
{
}
