/*
 * Read repository for sources; declares nothing beyond IReadRepository.
 */
namespace MeldeRo.Application.Repositories.Source;

public interface ISourceReadRepository : IReadRepository<Domain.Entities.Source>
{
}
