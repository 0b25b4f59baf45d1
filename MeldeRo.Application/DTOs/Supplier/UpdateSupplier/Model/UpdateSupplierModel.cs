/*
 * Declares UpdateSupplierModel as a type with no members at all.
 */
namespace MeldeRo.Application.DTOs.Supplier.UpdateSupplier.Model;
public class UpdateSupplierModel
{
}
