namespace MeldeRo.Application.DTOs.Supplier.UpdateSupplier.Request;

/// <summary>
/// Carries only the key of the supplier to update.
/// </summary>
public class UpdateSupplierRequest
{
    /// <summary>
    /// Defaults to 0 when the value is missing from the input.
    /// </summary>
    public int Id { get; set; }
}
