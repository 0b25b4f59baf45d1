/*
 * Write repository for cities; declares nothing beyond IWriteRepository.
 */
namespace MeldeRo.Application.Repositories.City;

public interface ICityWriteRepository : IWriteRepository<Domain.Entities.City>
{
}
