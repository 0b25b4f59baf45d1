/*
 * Read repository for categories; declares nothing beyond IReadRepository.
 */
namespace MeldeRo.Application.Repositories.Category;

public interface ICategoryReadRepository : IReadRepository<Domain.Entities.Category>
{
}
