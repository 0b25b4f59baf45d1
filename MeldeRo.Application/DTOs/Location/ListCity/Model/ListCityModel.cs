/*
 * Declares an empty class; it has no members and holds no data.
 */
namespace MeldeRo.Application.DTOs.Location.ListCity.Model
{
    public class ListCityModel
    {
    }
}
