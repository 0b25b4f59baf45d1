/*
 * Contract for option group import, sync and export plus nullable lookups by local id or DordaVia
 * id; the three bulk calls take only a cancellation token and return no data.
 */
using MeldeRo.Domain.Entities;

namespace MeldeRo.Application.Abstractions.Services;

public interface IOptionGroupService
{
    Task ImportAsync(CancellationToken cancellationToken = default);
    Task SyncAsync(CancellationToken cancellationToken = default);
    Task ExportAsync(CancellationToken cancellationToken = default);
    Task<OptionGroup?> GetById(int id, CancellationToken cancellationToken = default);
    Task<OptionGroup?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default);
}
