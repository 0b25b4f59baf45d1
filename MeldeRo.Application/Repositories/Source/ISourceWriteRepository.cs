/*
 * Write repository for sources; declares nothing beyond IWriteRepository.
 */
namespace MeldeRo.Application.Repositories.Source;

public interface ISourceWriteRepository : IWriteRepository<Domain.Entities.Source>
{
}
