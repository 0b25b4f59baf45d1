/*
 * CreateProductRequest declares no properties; it serializes to an empty object.
 */
namespace MeldeRo.Application.DTOs.Product.CreateProduct.Request;

public class CreateProductRequest
{
}
