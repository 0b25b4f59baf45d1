/*
 * Declares ListSupplierRequest with no properties, so listing takes no filters.
 */
namespace MeldeRo.Application.DTOs.Supplier.ListSupplier.Request;

public class ListSupplierRequest
{
}
