/*
 * Write repository for cargo fee types; declares nothing beyond IWriteRepository.
 */
namespace MeldeRo.Application.Repositories.CargoFeeType;

public interface ICargoFeeTypeWriteRepository : IWriteRepository<Domain.Entities.CargoFeeType>
{
}
