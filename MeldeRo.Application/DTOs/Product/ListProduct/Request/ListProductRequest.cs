/*
 * ListProductRequest declares no properties, so listing takes no filters.
 */
namespace MeldeRo.Application.DTOs.Product.ListProduct.Request;

public class ListProductRequest
{
}
