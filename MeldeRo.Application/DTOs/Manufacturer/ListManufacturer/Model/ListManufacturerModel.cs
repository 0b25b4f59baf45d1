/*
 * Defines a class with no members; an instance holds no data.
 */
namespace MeldeRo.Application.DTOs.Manufacturer.ListManufacturer.Model
{
    public class ListManufacturerModel
    {
    }
}
