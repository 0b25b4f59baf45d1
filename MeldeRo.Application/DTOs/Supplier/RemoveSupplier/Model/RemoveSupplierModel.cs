/*
 * RemoveSupplierModel declares no members, so instances carry no data.
 */
namespace MeldeRo.Application.DTOs.Supplier.RemoveSupplier.Model;
public class RemoveSupplierModel
{
}
