/*
 * Write repository for products; declares nothing beyond IWriteRepository.
 */
namespace MeldeRo.Application.Repositories.Product;

public interface IProductWriteRepository : IWriteRepository<Domain.Entities.Product>
{
}
