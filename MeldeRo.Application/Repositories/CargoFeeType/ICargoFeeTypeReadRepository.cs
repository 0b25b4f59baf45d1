/*
 * Read repository for cargo fee types; declares nothing beyond IReadRepository.
 */
namespace MeldeRo.Application.Repositories.CargoFeeType;

public interface ICargoFeeTypeReadRepository : IReadRepository<Domain.Entities.CargoFeeType>
{
}
