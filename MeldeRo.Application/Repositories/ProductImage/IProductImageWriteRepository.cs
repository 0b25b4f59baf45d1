/*
 * Write repository for product images; declares nothing beyond IWriteRepository.
 */
namespace MeldeRo.Application.Repositories.ProductImage;

public interface IProductImageWriteRepository : IWriteRepository<Domain.Entities.ProductImage>
{
}
