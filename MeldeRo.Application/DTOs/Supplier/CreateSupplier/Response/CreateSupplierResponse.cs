namespace MeldeRo.Application.DTOs.Supplier.CreateSupplier.Response;
/// <summary>
/// Returns only the Id assigned to the created supplier.
/// </summary>
public class CreateSupplierResponse
{
    public int Id { get; set; }
}
