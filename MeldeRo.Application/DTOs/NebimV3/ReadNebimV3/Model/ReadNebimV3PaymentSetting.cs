using MeldeRo.Application.DTOs.Source.ListSource.Response;

namespace MeldeRo.Application.DTOs.NebimV3.ReadNebimV3.Model
{
    /// <summary>
    /// Payment fields for orders of one source, matched by Source.Id.
    /// </summary>
    public class ReadNebimV3PaymentSetting
    {
        public ListSourceResponse Source { get; set; }
        public string SalesUrl { get; set; }
        /// <summary>
        /// A number, turned into a string when it is put on an order.
        /// </summary>
        public int PaymentTypeCode { get; set; }
        public string PaymentTypeDescription { get; set; }
        public string PaymentType { get; set; }
        public string CreditCardTypeCode { get; set; }
        public int InstallmentCount { get; set; }
        public string CurrencyCode { get; set; }
    }
}
