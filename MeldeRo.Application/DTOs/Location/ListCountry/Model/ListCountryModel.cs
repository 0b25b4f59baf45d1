/*
 * Defines a class with no members; an instance holds no data.
 */
namespace MeldeRo.Application.DTOs.Location.ListCountry.Model
{
    public class ListCountryModel
    {
    }
}
