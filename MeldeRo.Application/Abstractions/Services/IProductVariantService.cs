/*
 * Nullable lookups of a product variant by local id or DordaVia id.
 */
namespace MeldeRo.Application.Abstractions.Services;

public interface IProductVariantService
{
    Task<Domain.Entities.ProductVariant?> GetById(int id, CancellationToken cancellationToken = default);
    Task<Domain.Entities.ProductVariant?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default);
}
