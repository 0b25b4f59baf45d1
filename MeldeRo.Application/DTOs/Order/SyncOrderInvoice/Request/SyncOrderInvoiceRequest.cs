/*
 * Carries one required Ettn string that every object initializer must set.
 */
namespace MeldeRo.Application.DTOs.Order.SyncOrderInvoice.Request;

public class SyncOrderInvoiceRequest
{
    public required string Ettn { get; set; }
}
