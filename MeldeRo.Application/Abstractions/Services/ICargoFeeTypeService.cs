/*
 * Contract for importing cargo fee types and finding one by local id or DordaVia id; both lookups
 * return a nullable entity for a miss.
 */
using MeldeRo.Domain.Entities;

namespace MeldeRo.Application.Abstractions.Services;

public interface ICargoFeeTypeService
{
    Task ImportAsync(CancellationToken cancellationToken = default);
    Task<Domain.Entities.CargoFeeType?> GetById(int id, CancellationToken cancellationToken = default);
    Task<Domain.Entities.CargoFeeType?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default);
}
