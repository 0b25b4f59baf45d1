/*
 * Declares ReadSupplierModel with no members, so instances carry no data.
 */
namespace MeldeRo.Application.DTOs.Supplier.ReadSupplier.Model;

public class ReadSupplierModel
{
}
