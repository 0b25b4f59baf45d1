/*
 * Asks for a single order by OrderId; an omitted id reads as 0.
 */
namespace MeldeRo.Application.DTOs.Order.ReadOrder.Request;

public class ReadOrderRequest
{
    public int OrderId { get; set; }
}
