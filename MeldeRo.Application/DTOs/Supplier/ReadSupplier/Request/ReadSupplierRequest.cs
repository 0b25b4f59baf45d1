/*
 * ReadSupplierRequest has no properties, not even a supplier id.
 */
namespace MeldeRo.Application.DTOs.Supplier.ReadSupplier.Request;

public class ReadSupplierRequest
{
}
