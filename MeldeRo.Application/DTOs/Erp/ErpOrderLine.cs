/*
 * Describes one order line: a barcode, an integer quantity and a decimal price.
 */
namespace MeldeRo.Application.DTOs.Erp
{
    public class ErpOrderLine
    {
        public string UsedBarcode { get; set; }
        public int Qty1 { get; set; }
        public decimal PriceVI { get; set; }
    }
}
