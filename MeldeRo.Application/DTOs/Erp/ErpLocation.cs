namespace MeldeRo.Application.DTOs.Erp
{
    /// <summary>
    /// Flat location row read from an ERP: country, state, city and district, each a code and
    /// description pair. Any of them may be missing, so all are nullable.
    /// </summary>
    public class ErpLocation
    {
        public string? CountryCode { get; set; }
        public string? CountryDescription { get; set; }
        public string? StateCode { get; set; }
        public string? StateDescription { get; set; }
        public string? CityCode { get; set; }
        public string? CityDescription { get; set; }
        public string? DistrictCode { get; set; }
        public string? DistrictDescription { get; set; }
    }
}
