/*
 * Write repository for variant barcodes; declares nothing beyond IWriteRepository.
 */
namespace MeldeRo.Application.Repositories.ProductVariantBarcode;

public interface IProductVariantBarcodeWriteRepository : IWriteRepository<Domain.Entities.ProductVariantBarcode>
{
}
