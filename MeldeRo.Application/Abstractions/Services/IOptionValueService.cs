/*
 * Lookups of an option value by local or DordaVia id; the result is not declared nullable, so a
 * miss is left to the implementation.
 */
using MeldeRo.Domain.Entities;

namespace MeldeRo.Application.Abstractions.Services;

public interface IOptionValueService
{
    Task<OptionValue> GetById(int id, CancellationToken cancellationToken = default);
    Task<OptionValue> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default);
}
