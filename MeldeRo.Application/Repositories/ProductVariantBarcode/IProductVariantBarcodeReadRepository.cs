/*
 * Read repository for variant barcodes; declares nothing beyond IReadRepository.
 */
namespace MeldeRo.Application.Repositories.ProductVariantBarcode;

public interface IProductVariantBarcodeReadRepository : IReadRepository<Domain.Entities.ProductVariantBarcode>
{
}
