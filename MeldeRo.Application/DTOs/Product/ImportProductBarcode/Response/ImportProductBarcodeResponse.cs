/*
 * Declares ImportProductBarcodeResponse as a type with no members at all.
 */
namespace MeldeRo.Application.DTOs.Product.ImportProductBarcode.Response;

public class ImportProductBarcodeResponse
{
}
