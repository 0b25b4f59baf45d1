/*
 * Contract for one ERP link: connect, pull products, locations and invoices, and create customers
 * and orders; only customer creation takes a body and returns the ERP's reply.
 */
using MeldeRo.Application.DTOs.Erp;

namespace MeldeRo.Application.Abstractions.Vendor.Erp;

/// <summary>
/// One ERP integration, picked by Name through IErpClientFactory.
/// </summary>
public interface IErpClient
{
    string Name { get; }
    /// <summary>
    /// The result is nullable, so a caller must allow for a connect that yields no string.
    /// </summary>
    Task<string?> ConnectAsync(CancellationToken cancellationToken = default);
    Task PullProductsAsync(CancellationToken cancellationToken = default);
    Task<ErpCustomerResponse> CreateCustomerAsync(ErpCustomer customer, CancellationToken cancellationToken = default);
    Task CreateOrderAsync(CancellationToken cancellationToken = default);
    Task PullLocationsAsync(CancellationToken cancellationToken = default);
    Task PullInvoicesAsync(CancellationToken cancellationToken = default);
}
