/*
 * Read repository for product images; declares nothing beyond IReadRepository.
 */
namespace MeldeRo.Application.Repositories.ProductImage;

public interface IProductImageReadRepository : IReadRepository<Domain.Entities.ProductImage>
{
}
