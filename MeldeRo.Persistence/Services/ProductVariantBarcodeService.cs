/*
 * Declares an empty implementation of the barcode service interface.
 */
using MeldeRo.Application.Abstractions.Services;

namespace MeldeRo.Persistence.Services;

public class ProductVariantBarcodeService : IProductVariantBarcodeService
{
}
