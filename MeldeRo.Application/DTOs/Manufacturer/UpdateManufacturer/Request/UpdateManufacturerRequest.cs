using MeldeRo.Application.DTOs.Manufacturer.CreateManufacturer.Request;

namespace MeldeRo.Application.DTOs.Manufacturer.UpdateManufacturer.Request
{
    /// <summary>
    /// Carries the key of the manufacturer to update and the same fields as a create.
    /// </summary>
    public class UpdateManufacturerRequest : CreateManufacturerRequest
    {
        public int Id { get; set; }
    }
}
