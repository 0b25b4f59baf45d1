/*
 * Read repository for districts; declares nothing beyond IReadRepository.
 */
namespace MeldeRo.Application.Repositories.District;

public interface IDistrictReadRepository : IReadRepository<Domain.Entities.District>
{
}
