/*
 * Describes a district by key, name and ERP code; CityId is nullable, and City can nest the city
 * with its country.
 */
using MeldeRo.Application.DTOs.Location.ListCity.Response;

namespace MeldeRo.Application.DTOs.Location.ListDistrict.Response
{
    public class ListDistrictResponse
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? CityId { get; set; }
        public string ErpCode { get; set; }
        public ListCityResponse City { get; set; }
    }
}
