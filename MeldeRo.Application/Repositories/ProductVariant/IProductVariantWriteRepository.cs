/*
 * Write repository for product variants; declares nothing beyond IWriteRepository.
 */
namespace MeldeRo.Application.Repositories.ProductVariant;

public interface IProductVariantWriteRepository : IWriteRepository<Domain.Entities.ProductVariant>
{
}
