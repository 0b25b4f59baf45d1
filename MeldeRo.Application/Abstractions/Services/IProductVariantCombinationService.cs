/*
 * Nullable lookups of a product variant combination by local id or DordaVia id.
 */
namespace MeldeRo.Application.Abstractions.Services;

public interface IProductVariantCombinationService
{
    Task<Domain.Entities.ProductVariantCombination?> GetById(int id, CancellationToken cancellationToken = default);
    Task<Domain.Entities.ProductVariantCombination?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default);
}
