/*
 * ImportProductBarcodeRequest has no properties; it serializes to an empty object.
 */
namespace MeldeRo.Application.DTOs.Product.ImportProductBarcode.Request;

public class ImportProductBarcodeRequest
{
}
