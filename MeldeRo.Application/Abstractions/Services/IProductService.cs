/*
 * Contract for product import, sync and export, for creating products from a list of ERP products
 * tied to one source's DordaVia id, and for nullable lookups by local or DordaVia id.
 */
using MeldeRo.Application.DTOs.Erp;
using MeldeRo.Domain.Entities;

namespace MeldeRo.Application.Abstractions.Services;

public interface IProductService
{
    Task ImportAsync(CancellationToken cancellationToken = default);
    Task SyncAsync(CancellationToken cancellationToken = default);
    Task ExportAsync(CancellationToken cancellationToken = default);
    Task CreateAsync(List<ErpProduct> products, int sourceDordaViaId, CancellationToken cancellationToken = default);
    Task<Product?> GetById(int id, CancellationToken cancellationToken = default);
    Task<Product?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default);
}
