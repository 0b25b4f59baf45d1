/*
 * Describes a country by integer key, Iso2 code, name and ERP code string.
 */
namespace MeldeRo.Application.DTOs.Location.ListCountry.Response
{
    public class ListCountryResponse
    {
        public int Id { get; set; }
        public string Iso2 { get; set; }
        public string Name { get; set; }
        public string ErpCode { get; set; }
    }
}
