/*
 * Contract for importing countries, creating one from a DordaVia id, a name and an iso2 code, and
 * looking one up by local or DordaVia id; create and lookups return nullable results.
 */
using MeldeRo.Domain.Entities;

namespace MeldeRo.Application.Abstractions.Services;

public interface ICountryService
{
    Task ImportAsync(CancellationToken cancellationToken = default);
    Task<Domain.Entities.Country?> CreateAsync(int dordaViaId, string name, string iso2, CancellationToken cancellationToken = default);
    Task<Domain.Entities.Country?> GetById(int id, CancellationToken cancellationToken = default);
    Task<Domain.Entities.Country?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default);
}
