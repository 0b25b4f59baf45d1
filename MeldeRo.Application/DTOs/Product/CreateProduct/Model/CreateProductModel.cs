/*
 * Declares CreateProductModel as a type with no members at all.
 */
namespace MeldeRo.Application.DTOs.Product.CreateProduct.Model;
public class CreateProductModel
{
}
