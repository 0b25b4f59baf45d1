/*
 * Read repository for products; declares nothing beyond IReadRepository.
 */
namespace MeldeRo.Application.Repositories.Product;

public interface IProductReadRepository : IReadRepository<Domain.Entities.Product>
{
}
