/*
 * Write repository for countries; declares nothing beyond IWriteRepository.
 */
namespace MeldeRo.Application.Repositories.Country;

public interface ICountryWriteRepository : IWriteRepository<Domain.Entities.Country>
{
}
