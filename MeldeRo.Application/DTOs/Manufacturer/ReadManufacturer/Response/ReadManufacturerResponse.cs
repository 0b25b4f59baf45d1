/*
 * Defines a class with no members; an instance holds no data.
 */
namespace MeldeRo.Application.DTOs.Manufacturer.ReadManufacturer.Response
{
    public class ReadManufacturerResponse
    {
    }
}
