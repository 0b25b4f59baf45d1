namespace MeldeRo.Application.DTOs.Manufacturer.UpdateManufacturer.Request
{
    /// <summary>
    /// Carries only the key of the manufacturer to update.
    /// </summary>
    public class UpdateManufacturerRequest
    {
        public int Id { get; set; }
    }
}
