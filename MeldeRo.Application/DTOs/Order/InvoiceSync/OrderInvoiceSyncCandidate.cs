/*
 * Order identifiers for invoice syncing; both ERP code strings are required, so initializers must
 * set them.
 */
namespace MeldeRo.Application.DTOs.Order.InvoiceSync;

public class OrderInvoiceSyncCandidate
{
    public int OrderId { get; set; }
    public int DordaViaId { get; set; }
    public required string OrderErpCode { get; set; }
    public required string CustomerErpCode { get; set; }
}
