/*
 * Wraps one string property, CurrAccCode, and holds nothing else.
 */
namespace MeldeRo.Application.DTOs.Erp
{
    public class ErpCustomerResponse
    {
        public string CurrAccCode { get; set; }
    }
}
