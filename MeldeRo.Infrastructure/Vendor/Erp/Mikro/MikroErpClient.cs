/*
 * Implements IErpClient under the name Mikro, but each operation throws NotSupportedException.
 * Because the methods throw directly instead of returning a faulted Task, the exception surfaces
 * at the call itself, before any await. The constructor accepts an HttpClient so it can be built
 * like a typed client, yet keeps no reference to it.
 */
using MeldeRo.Application.Abstractions.Vendor.Erp;
using MeldeRo.Application.DTOs.Erp;

namespace MeldeRo.Infrastructure.Vendor.Erp.Mikro;

/// <summary>
/// Mikro ERP placeholder: there is no Mikro config, DTO or endpoint yet, so every operation throws
/// NotSupportedException.
/// </summary>
public class MikroErpClient : IErpClient
{
    public string Name => "Mikro";

    public MikroErpClient(HttpClient httpClient)
    {
    }

    public Task<string?> ConnectAsync(CancellationToken cancellationToken = default) => throw new NotSupportedException();

    public Task PullProductsAsync(CancellationToken cancellationToken = default) => throw new NotSupportedException();

    public Task<ErpCustomerResponse> CreateCustomerAsync(ErpCustomer customer, CancellationToken cancellationToken = default) => throw new NotSupportedException();

    public Task CreateOrderAsync(CancellationToken cancellationToken = default) => throw new NotSupportedException();

    public Task PullLocationsAsync(CancellationToken cancellationToken = default) => throw new NotSupportedException();

    public Task PullInvoicesAsync(CancellationToken cancellationToken = default) => throw new NotSupportedException();
}
