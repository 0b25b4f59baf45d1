/*
 * UpdateProductRequest declares no properties, so it carries no fields.
 */
namespace MeldeRo.Application.DTOs.Product.UpdateProduct.Request;

public class UpdateProductRequest
{
}
