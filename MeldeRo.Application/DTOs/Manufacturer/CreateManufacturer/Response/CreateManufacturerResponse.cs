/*
 * Carries only an integer Id for the created manufacturer.
 */
namespace MeldeRo.Application.DTOs.Manufacturer.CreateManufacturer.Response
{
    public class CreateManufacturerResponse
    {
        public int Id { get; set; }
    }
}
