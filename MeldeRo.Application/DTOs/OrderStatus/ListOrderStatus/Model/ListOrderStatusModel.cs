/*
 * Declares ListOrderStatusModel as a type with no members at all.
 */
namespace MeldeRo.Application.DTOs.OrderStatus.ListOrderStatus.Model;
public class ListOrderStatusModel
{
}
