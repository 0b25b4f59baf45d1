/*
 * Contract for order import from an integer source setting, ERP sync and invoice tracking, plus
 * non-nullable lookups by local or DordaVia id. It forms two read-then-record pairs:
 * GetUnsyncedOrdersAsync with UpdateSyncStatusAsync, which stores an ERP code per order id, and
 * GetOrdersPendingInvoiceSyncAsync with MarkInvoiceSentAsync; the interface itself does not
 * enforce that order.
 */
using MeldeRo.Application.DTOs.Order.InvoiceSync;
using MeldeRo.Domain.Entities;

namespace MeldeRo.Application.Abstractions.Services;

public interface IOrderService
{
    Task ImportAsync(int orderSourceConfig, CancellationToken cancellationToken = default);
    Task<List<Order>> GetUnsyncedOrdersAsync(CancellationToken cancellationToken = default);
    Task UpdateSyncStatusAsync(int orderId, string erpCode, CancellationToken cancellationToken = default);
    Task<List<OrderInvoiceSyncCandidate>> GetOrdersPendingInvoiceSyncAsync(CancellationToken cancellationToken = default);
    Task MarkInvoiceSentAsync(int orderId, CancellationToken cancellationToken = default);
    Task<Order> GetById(int id, CancellationToken cancellationToken = default);
    Task<Order> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default);
}
