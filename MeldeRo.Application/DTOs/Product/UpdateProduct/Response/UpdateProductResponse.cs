/*
 * Declares UpdateProductResponse with no members; it serializes to an empty object.
 */
namespace MeldeRo.Application.DTOs.Product.UpdateProduct.Response;

public class UpdateProductResponse
{
}
