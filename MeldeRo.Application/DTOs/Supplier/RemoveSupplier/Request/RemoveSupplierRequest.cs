/*
 * Declares RemoveSupplierRequest with no properties, not even an id.
 */
namespace MeldeRo.Application.DTOs.Supplier.RemoveSupplier.Request;

public class RemoveSupplierRequest
{
}
