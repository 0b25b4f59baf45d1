using MeldeRo.Application.DTOs.Supplier.CreateSupplier.Request;

namespace MeldeRo.Application.DTOs.Supplier.UpdateSupplier.Request;

/// <summary>
/// Carries the key of the supplier to update and the same fields as a create.
/// </summary>
public class UpdateSupplierRequest : CreateSupplierRequest
{
    /// <summary>
    /// Defaults to 0 when the value is missing from the input.
    /// </summary>
    public int Id { get; set; }
}
