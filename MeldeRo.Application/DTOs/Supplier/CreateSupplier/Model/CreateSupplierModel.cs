/*
 * Declares CreateSupplierModel as a type with no members at all.
 */
namespace MeldeRo.Application.DTOs.Supplier.CreateSupplier.Model;
public class CreateSupplierModel
{
}
