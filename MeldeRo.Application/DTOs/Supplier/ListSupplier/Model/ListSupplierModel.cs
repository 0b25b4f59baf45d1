/*
 * ListSupplierModel declares no members, so instances carry no data.
 */
namespace MeldeRo.Application.DTOs.Supplier.ListSupplier.Model;
public class ListSupplierModel
{
}
