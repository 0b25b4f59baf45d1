/*
 * Supplier fields for a create; UpdateSupplierRequest inherits all of them and adds an Id.
 */
namespace MeldeRo.Application.DTOs.Supplier.CreateSupplier.Request;

public class CreateSupplierRequest
{
    public string Name { get; set; }
    public int SourceId { get; set; }
    public string ErpId { get; set; }
    public string ErpName { get; set; }
}
