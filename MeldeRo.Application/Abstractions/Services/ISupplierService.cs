/*
 * Contract for supplier import, sync and export plus lookups by local or DordaVia id whose results
 * are declared non-nullable.
 */
using MeldeRo.Domain.Entities;

namespace MeldeRo.Application.Abstractions.Services;

public interface ISupplierService
{
    Task ImportAsync(CancellationToken cancellationToken = default);
    Task SyncAsync(CancellationToken cancellationToken = default);
    Task ExportAsync(CancellationToken cancellationToken = default);
    Task<Supplier> GetById(int id, CancellationToken cancellationToken = default);
    Task<Supplier> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default);
}
