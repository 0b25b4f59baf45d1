/*
 * Contract for category import, sync and export plus lookups by local id or DordaVia id; the three
 * bulk calls take only a cancellation token and return no data.
 */
using MeldeRo.Domain.Entities;

namespace MeldeRo.Application.Abstractions.Services;

public interface ICategoryService
{
    Task ImportAsync(CancellationToken cancellationToken = default);
    Task SyncAsync(CancellationToken cancellationToken = default);
    Task ExportAsync(CancellationToken cancellationToken = default);
    Task<Category?> GetById(int id, CancellationToken cancellationToken = default);
    Task<Category?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default);
}
