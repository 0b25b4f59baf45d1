/*
 * Write repository for districts; declares nothing beyond IWriteRepository.
 */
namespace MeldeRo.Application.Repositories.District;

public interface IDistrictWriteRepository : IWriteRepository<Domain.Entities.District>
{
}
