/*
 * Read repository for cargo companies; declares nothing beyond IReadRepository.
 */
namespace MeldeRo.Application.Repositories.CargoCompany;

public interface ICargoCompanyReadRepository : IReadRepository<Domain.Entities.CargoCompany>
{
}
