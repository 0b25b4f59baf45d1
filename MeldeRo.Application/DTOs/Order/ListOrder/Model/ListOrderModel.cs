/*
 * Declares ListOrderModel with no members, so instances carry no data.
 */
namespace MeldeRo.Application.DTOs.Order.ListOrder.Model;
public class ListOrderModel
{
}
