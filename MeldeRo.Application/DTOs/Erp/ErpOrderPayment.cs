namespace MeldeRo.Application.DTOs.Erp
{
    /// <summary>
    /// One payment of an ERP order.
    /// </summary>
    public class ErpOrderPayment
    {
        public string PaymentType { get; set; }
        public string CreditCardTypeCode { get; set; }
        public int InstallmentCount { get; set; }
        public string CurrencyCode { get; set; }
        public decimal Amount { get; set; }
    }
}
