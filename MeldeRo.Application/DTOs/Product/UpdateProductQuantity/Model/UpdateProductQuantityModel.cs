/*
 * UpdateProductQuantityModel has no members, so instances carry no data.
 */
namespace MeldeRo.Application.DTOs.Product.UpdateProductQuantity.Model;
public class UpdateProductQuantityModel
{
}
