/*
 * Read repository for cities; declares nothing beyond IReadRepository.
 */
namespace MeldeRo.Application.Repositories.City;

public interface ICityReadRepository : IReadRepository<Domain.Entities.City>
{
}
