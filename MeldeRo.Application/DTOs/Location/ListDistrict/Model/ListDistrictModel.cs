/*
 * Defines a class with no members, so an instance carries nothing.
 */
namespace MeldeRo.Application.DTOs.Location.ListDistrict.Model
{
    public class ListDistrictModel
    {
    }
}
