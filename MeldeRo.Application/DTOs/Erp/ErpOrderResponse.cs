/*
 * Wraps a single order number, kept as a string and not a number.
 */
namespace MeldeRo.Application.DTOs.Erp
{
    public class ErpOrderResponse
    {
        public string OrderNumber { get; set; }
    }
}
