/*
 * One order row in a list result, carrying only its Id.
 */
namespace MeldeRo.Application.DTOs.Order.ListOrder.Response;

public class ListOrderResponse
{
    public int Id { get; set; }

}
