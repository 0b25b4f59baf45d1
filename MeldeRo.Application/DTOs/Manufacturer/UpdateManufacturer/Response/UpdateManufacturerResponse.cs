/*
 * Declares an empty class with no members, so it carries no data.
 */
namespace MeldeRo.Application.DTOs.Manufacturer.UpdateManufacturer.Response
{
    public class UpdateManufacturerResponse
    {
    }
}
