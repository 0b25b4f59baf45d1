/*
 * Read repository for variant combinations; declares nothing beyond IReadRepository.
 */
namespace MeldeRo.Application.Repositories.ProductVariantCombination;

public interface IProductVariantCombinationReadRepository : IReadRepository<Domain.Entities.ProductVariantCombination>
{
}
