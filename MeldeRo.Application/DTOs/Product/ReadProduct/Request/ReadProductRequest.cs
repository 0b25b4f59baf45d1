/*
 * Declares ReadProductRequest with no members; it serializes to an empty object.
 */
namespace MeldeRo.Application.DTOs.Product.ReadProduct.Request;

public class ReadProductRequest
{
}
