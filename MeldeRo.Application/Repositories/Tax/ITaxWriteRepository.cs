/*
 * Write repository for taxes; declares nothing beyond IWriteRepository.
 */
namespace MeldeRo.Application.Repositories.Tax;

public interface ITaxWriteRepository : IWriteRepository<Domain.Entities.Tax>
{
}
