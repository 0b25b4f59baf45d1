namespace MeldeRo.Application.DTOs.Erp
{
    /// <summary>
    /// One address of an ERP customer, given by the ERP's location codes.
    /// </summary>
    public class ErpCustomerPostalAddress
    {
        public string AddressTypeCode { get; set; }
        public string CountryCode { get; set; }
        public string StateCode { get; set; }
        public string CityCode { get; set; }
        public string DistrictCode { get; set; }
        public string Address { get; set; }
    }
}
