/*
 * Declares ReadSupplierResponse as a type with no members at all.
 */
namespace MeldeRo.Application.DTOs.Supplier.ReadSupplier.Response;

public class ReadSupplierResponse
{
}
