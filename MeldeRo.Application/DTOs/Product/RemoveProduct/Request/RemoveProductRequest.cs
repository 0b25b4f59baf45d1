/*
 * Declares RemoveProductRequest with no properties, not even an id.
 */
namespace MeldeRo.Application.DTOs.Product.RemoveProduct.Request;

public class RemoveProductRequest
{
}
