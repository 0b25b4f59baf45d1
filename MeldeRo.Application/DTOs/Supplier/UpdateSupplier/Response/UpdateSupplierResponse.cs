/*
 * UpdateSupplierResponse declares no members; it serializes to an empty object.
 */
namespace MeldeRo.Application.DTOs.Supplier.UpdateSupplier.Response;

public class UpdateSupplierResponse
{
}
