/*
 * Declares UpdateProductModel as a type with no members at all.
 */
namespace MeldeRo.Application.DTOs.Product.UpdateProduct.Model;
public class UpdateProductModel
{
}
