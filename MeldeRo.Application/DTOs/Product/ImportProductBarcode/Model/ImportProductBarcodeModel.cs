/*
 * Declares ImportProductBarcodeModel with no members, so instances carry no data.
 */
namespace MeldeRo.Application.DTOs.Product.ImportProductBarcode.Model;
public class ImportProductBarcodeModel
{
}
