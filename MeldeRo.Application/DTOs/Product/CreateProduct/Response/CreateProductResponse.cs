/*
 * Declares CreateProductResponse with no members, so it returns no id.
 */
namespace MeldeRo.Application.DTOs.Product.CreateProduct.Response;

public class CreateProductResponse
{
}
