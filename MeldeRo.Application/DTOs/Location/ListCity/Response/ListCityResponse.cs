/*
 * Describes a city by key, name, ERP code and state code; CountryId is nullable, and Country can
 * nest the whole country record.
 */
using MeldeRo.Application.DTOs.Location.ListCountry.Response;

namespace MeldeRo.Application.DTOs.Location.ListCity.Response
{
    public class ListCityResponse
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? CountryId { get; set; }
        public string ErpCode { get; set; }
        public string StateCode { get; set; }
        public ListCountryResponse Country { get; set; }
    }
}
