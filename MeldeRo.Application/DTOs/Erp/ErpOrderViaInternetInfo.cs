/*
 * Groups a sales URL with payment details; PaymentDate and SendDate are plain strings, so no date
 * format is checked here.
 */
namespace MeldeRo.Application.DTOs.Erp
{
    public class ErpOrderViaInternetInfo
    {
        public string SalesURL { get; set; }
        public string PaymentTypeCode { get; set; }
        public string PaymentTypeDescription { get; set; }
        public string PaymentDate { get; set; }
        public string SendDate { get; set; }
    }
}
