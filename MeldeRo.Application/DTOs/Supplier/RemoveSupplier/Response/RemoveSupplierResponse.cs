/*
 * RemoveSupplierResponse has no members; it serializes to an empty object.
 */
namespace MeldeRo.Application.DTOs.Supplier.RemoveSupplier.Response;

public class RemoveSupplierResponse
{
}
