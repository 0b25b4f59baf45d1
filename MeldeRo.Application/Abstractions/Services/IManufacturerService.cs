/*
 * Contract for manufacturer import, sync and export plus lookups by local id or DordaVia id; the
 * three bulk calls take only a cancellation token and return nullable entities only from the
 * lookups.
 */
using MeldeRo.Domain.Entities;

namespace MeldeRo.Application.Abstractions.Services;

public interface IManufacturerService
{
    Task ImportAsync(CancellationToken cancellationToken = default);
    Task SyncAsync(CancellationToken cancellationToken = default);
    Task ExportAsync(CancellationToken cancellationToken = default);
    Task<Manufacturer?> GetById(int id, CancellationToken cancellationToken = default);
    Task<Manufacturer?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default);
}
