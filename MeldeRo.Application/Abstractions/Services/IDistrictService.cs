using MeldeRo.Domain.Entities;

namespace MeldeRo.Application.Abstractions.Services;

/// <summary>
/// Contract for creating a district from a DordaVia id, a name and a city's DordaVia id, and for
/// nullable lookups by local or DordaVia id.
/// </summary>
public interface IDistrictService
{
    Task<District?> CreateAsync(int dordaViaId, string name, int cityDordaViaId, CancellationToken cancellationToken = default);
    Task<District?> GetById(int id, CancellationToken cancellationToken = default);
    Task<District?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default);
}
