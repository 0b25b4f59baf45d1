/*
 * RemoveProductResponse has no members; it serializes to an empty object.
 */
namespace MeldeRo.Application.DTOs.Product.RemoveProduct.Response;

public class RemoveProductResponse
{
}
