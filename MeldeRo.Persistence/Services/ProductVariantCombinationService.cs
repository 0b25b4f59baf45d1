/*
 * Looks up a single product variant combination through the read repository, either by local Id or
 * by the external DordaVia id, and returns null instead of throwing when the lookup fails.
 */
using Microsoft.Extensions.Logging;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Repositories.ProductVariantCombination;

namespace MeldeRo.Persistence.Services;

public class ProductVariantCombinationService(
    ILogger<ProductVariantCombinationService> logger,
    IProductVariantCombinationReadRepository productVariantCombinationReadRepository) : IProductVariantCombinationService
{
    public async Task<Domain.Entities.ProductVariantCombination?> GetById(int id, CancellationToken cancellationToken = default)
    {
        try
        {
            return await productVariantCombinationReadRepository
                .GetSingleAsync(x => x.Id == id, tracking: true);
        }
        catch (Exception exception)
        {
            // Every exception is logged and swallowed here, so a null result can mean either no
            // match or a failed query, and callers cannot tell the two apart.
            logger.LogError(exception, "Id degeri ile varyant kombinasyonu bulunamadi.");

            return null;
        }
    }
    
    public async Task<Domain.Entities.ProductVariantCombination?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default)
    {
        try
        {
            // Same lookup as GetById, but keyed on the external platform id.
            return await productVariantCombinationReadRepository
                .GetSingleAsync(x => x.DordaViaId == dordaViaId, tracking: true);
        }
        catch (Exception exception)
        {
            logger.LogError(exception, "DordaVia degeri ile varyant kombinasyonu bulunamadi.");

            return null;
        }
    }
}
