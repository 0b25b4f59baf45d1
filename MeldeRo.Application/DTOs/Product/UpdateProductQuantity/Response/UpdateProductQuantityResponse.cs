/*
 * UpdateProductQuantityResponse declares no members; it serializes to an empty object.
 */
namespace MeldeRo.Application.DTOs.Product.UpdateProductQuantity.Response;

public class UpdateProductQuantityResponse
{
}
