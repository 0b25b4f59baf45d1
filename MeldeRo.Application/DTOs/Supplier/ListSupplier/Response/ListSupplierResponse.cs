/*
 * A supplier as listed: the create request's fields, but with a nested Source record instead of
 * SourceId.
 */
using MeldeRo.Application.DTOs.Source.ListSource.Response;

namespace MeldeRo.Application.DTOs.Supplier.ListSupplier.Response;
public class ListSupplierResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public ListSourceResponse Source { get; set; }
    public string ErpId { get; set; }
    public string ErpName { get; set; }
}
