/*
 * Empty service contract; it declares no members for implementers to provide.
 */
namespace MeldeRo.Application.Abstractions.Services;

public interface IProductVariantBarcodeService
{

}
