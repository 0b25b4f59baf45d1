/*
 * Write repository for variant combinations; declares nothing beyond IWriteRepository.
 */
namespace MeldeRo.Application.Repositories.ProductVariantCombination;

public interface IProductVariantCombinationWriteRepository : IWriteRepository<Domain.Entities.ProductVariantCombination>
{
}
