/*
 * Defines a class with no members, so an instance carries nothing.
 */
namespace MeldeRo.Application.DTOs.Manufacturer.ReadManufacturer.Model
{
    public class ReadManufacturerModel
    {
    }
}
