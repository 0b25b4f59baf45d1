/*
 * Carries one customer's details as a flat set of properties: contact data, tax data, an invoice
 * address block, a shipment address block and an ERP code. Source, InvoiceDistrict and
 * ShipmentDistrict are list response objects, not plain keys, so a district can nest its city and
 * that city's country.
 */
using MeldeRo.Application.DTOs.Location.ListDistrict.Response;
using MeldeRo.Application.DTOs.Source.ListSource.Response;

namespace MeldeRo.Application.DTOs.Customer.ReadCustomer.Response
{
    public class ReadCustomerResponse
    {
        public int Id { get; set; }
        public ListSourceResponse Source { get; set; }
        public string Code { get; set; }
        public string Company { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string MobilePhone { get; set; }
        public string Phone { get; set; }
        public string IdentityNumber { get; set; }
        public string TaxOffice { get; set; }
        public string TaxNumber { get; set; }
        public string InvoiceFullName { get; set; }
        public string InvoiceAddress { get; set; }
        /// <summary>
        /// The invoice block and the shipment block each hold their own district object, so the two
        /// addresses can point at different districts.
        /// </summary>
        public ListDistrictResponse InvoiceDistrict { get; set; }
        public string InvoicePostalCode { get; set; }
        public string InvoiceMobilePhone { get; set; }
        public string InvoicePhone { get; set; }
        public string ShipmentFullName { get; set; }
        public string ShipmentAddress { get; set; }
        public ListDistrictResponse ShipmentDistrict { get; set; }
        public string ShipmentPostalCode { get; set; }
        public string ShipmentMobilePhone { get; set; }
        public string ShipmentPhone { get; set; }
        public string ErpCode { get; set; }

    }
}
