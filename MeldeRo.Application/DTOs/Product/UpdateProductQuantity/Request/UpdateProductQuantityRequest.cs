/*
 * Declares UpdateProductQuantityRequest with no properties, not even a quantity.
 */
namespace MeldeRo.Application.DTOs.Product.UpdateProductQuantity.Request;

public class UpdateProductQuantityRequest
{
}
