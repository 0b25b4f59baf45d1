/*
 * Read repository for taxes; declares nothing beyond IReadRepository.
 */
namespace MeldeRo.Application.Repositories.Tax;

public interface ITaxReadRepository : IReadRepository<Domain.Entities.Tax>
{
}
