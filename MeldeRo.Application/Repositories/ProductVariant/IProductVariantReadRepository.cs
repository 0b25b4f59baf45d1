/*
 * Read repository for product variants; declares nothing beyond IReadRepository.
 */
namespace MeldeRo.Application.Repositories.ProductVariant;

public interface IProductVariantReadRepository : IReadRepository<Domain.Entities.ProductVariant>
{
}
