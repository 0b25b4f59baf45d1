namespace MeldeRo.Application.DTOs.Order.ListOrder.Request;

/// <summary>
/// Filters orders by the IsManualTransfer flag.
/// </summary>
public class ListOrderRequest
{
    /// <summary>
    /// Manuel siparişler manuel olarak siparişi fatura etmek için kullanılır.
    /// </summary>
    public bool IsManualTransfer { get; set; }
}
