/*
 * Contract for creating a city from a DordaVia id, a name and a country's DordaVia id, and for
 * nullable lookups by either id.
 */
using MeldeRo.Domain.Entities;

namespace MeldeRo.Application.Abstractions.Services;

public interface ICityService
{
    Task<City?> CreateAsync(int dordaViaId, string name, int countryDordaViaId, CancellationToken cancellationToken = default);
    Task<City?> GetById(int id, CancellationToken cancellationToken = default);
    Task<City?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default);
}
