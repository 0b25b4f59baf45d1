/*
 * SyncOrderInvoiceResponse declares no members; it serializes to an empty object.
 */
namespace MeldeRo.Application.DTOs.Order.SyncOrderInvoice.Response;

public class SyncOrderInvoiceResponse
{
}
