/*
 * RemoveProductModel declares no members, so instances carry no data.
 */
namespace MeldeRo.Application.DTOs.Product.RemoveProduct.Model;
public class RemoveProductModel
{
}
