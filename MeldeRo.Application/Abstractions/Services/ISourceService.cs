/*
 * Contract for importing sources and for nullable lookups of one by local id or DordaVia id.
 */
using MeldeRo.Domain.Entities;

namespace MeldeRo.Application.Abstractions.Services;

public interface ISourceService
{
    Task ImportAsync(CancellationToken cancellationToken = default);
    Task<Source?> GetById(int id, CancellationToken cancellationToken = default);
    Task<Source?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default);
}
