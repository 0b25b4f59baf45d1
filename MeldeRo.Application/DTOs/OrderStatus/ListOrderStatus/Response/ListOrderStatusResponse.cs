/*
 * Id and Name of one order status, nested in ReadOrderResponse.
 */
namespace MeldeRo.Application.DTOs.OrderStatus.ListOrderStatus.Response;
public class ListOrderStatusResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
}
