/*
 * Contract for importing currency types and looking one up by local or DordaVia id, with a
 * nullable result.
 */
using MeldeRo.Domain.Entities;

namespace MeldeRo.Application.Abstractions.Services;

public interface ICurrencyTypeService
{
    Task ImportAsync(CancellationToken cancellationToken = default);
    Task<CurrencyType?> GetById(int id, CancellationToken cancellationToken = default);
    Task<CurrencyType?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default);
}
