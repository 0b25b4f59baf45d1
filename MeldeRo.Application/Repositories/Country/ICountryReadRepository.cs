/*
 * Read repository for countries; declares nothing beyond IReadRepository.
 */
namespace MeldeRo.Application.Repositories.Country;

public interface ICountryReadRepository : IReadRepository<Domain.Entities.Country>
{
}
