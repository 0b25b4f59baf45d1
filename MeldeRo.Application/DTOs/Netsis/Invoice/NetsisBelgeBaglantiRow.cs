/*
 * Pairs an order number with an invoice number, both held as strings.
 */
namespace MeldeRo.Application.DTOs.Netsis.Invoice
{
    public class NetsisBelgeBaglantiRow
    {
        public string OrderNo { get; set; }
        public string InvoiceNo { get; set; }
    }
}
