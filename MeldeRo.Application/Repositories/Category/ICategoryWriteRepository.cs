/*
 * Write repository for categories; declares nothing beyond IWriteRepository.
 */
namespace MeldeRo.Application.Repositories.Category;

public interface ICategoryWriteRepository : IWriteRepository<Domain.Entities.Category>
{
}
