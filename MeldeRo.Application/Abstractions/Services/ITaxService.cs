/*
 * Contract for importing taxes and looking one up by local or DordaVia id, declared non-nullable.
 */
using MeldeRo.Domain.Entities;

namespace MeldeRo.Application.Abstractions.Services;

public interface ITaxService
{
    Task ImportAsync(CancellationToken cancellationToken = default);
    Task<Tax> GetById(int id, CancellationToken cancellationToken = default);
    Task<Tax> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default);
}
