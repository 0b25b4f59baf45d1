/*
 * Declares an empty class; it has no members and holds no data.
 */
namespace MeldeRo.Application.DTOs.Manufacturer.ReadManufacturer.Request
{
    public class ReadManufacturerRequest
    {
    }
}
