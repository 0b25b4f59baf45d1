/*
 * Finds a single product variant by local Id or by external DordaVia id through the read
 * repository, logging and returning null whenever the query throws.
 */
using Microsoft.Extensions.Logging;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Repositories.ProductVariant;

namespace MeldeRo.Persistence.Services;

public class ProductVariantService(
    ILogger<ProductVariantService> logger,
    IProductVariantReadRepository productVariantReadRepository) : IProductVariantService
{
    public async Task<Domain.Entities.ProductVariant?> GetById(int id, CancellationToken cancellationToken = default)
    {
        try
        {
            return await productVariantReadRepository
                .GetSingleAsync(x => x.Id == id, tracking: true);
        }
        catch (Exception exception)
        {
            logger.LogError(exception, "Id degeri ile urun varyanti bulunamadi.");

            // Null covers both an absent variant and a failed query, because every exception ends
            // up here.
            return null;
        }
    }
    
    public async Task<Domain.Entities.ProductVariant?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default)
    {
        try
        {
            // Keyed on the external platform id; otherwise identical to GetById.
            return await productVariantReadRepository
                .GetSingleAsync(x => x.DordaViaId == dordaViaId, tracking: true);
        }
        catch (Exception exception)
        {
            logger.LogError(exception, "DordaVia degeri ile urun varyanti bulunamadi.");

            return null;
        }
    }
}
