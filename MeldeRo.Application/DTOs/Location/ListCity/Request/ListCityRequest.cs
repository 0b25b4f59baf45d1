/*
 * Carries a single integer CountryId for a city list request.
 */
namespace MeldeRo.Application.DTOs.Location.ListCity.Request
{
    public class ListCityRequest
    {
        public int CountryId { get; set; }
    }
}
