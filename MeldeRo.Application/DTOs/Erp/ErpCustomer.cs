using System.Collections.Generic;

namespace MeldeRo.Application.DTOs.Erp
{
    /// <summary>
    /// Customer body posted to the ERP, with its addresses and contact entries.
    /// </summary>
    public class ErpCustomer
    {
        public int ModelType { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string OfficeCode { get; set; }
        public List<ErpCustomerPostalAddress> PostalAddresses { get; set; }
        public List<ErpCustomerCommunication> Communications { get; set; }
    }
}
