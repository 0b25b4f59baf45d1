/*
 * One product line of an order: the variant id, name and lookup codes, quantity, a price and four
 * decimal amounts for that line. TaxId and CurrencyTypeId are bare ids here, not nested records.
 */
namespace MeldeRo.Application.DTOs.Order.ReadOrder.Model;

public class ListOrderProduct
{
    public int Id { get; set; }
    public int ProductVariantId {  get; set; }
    public string ProductName { get; set; }
    public string Model { get; set; }
    public string StockCode { get; set; }
    public string Barcode { get; set; }
    public int TaxId { get; set; }
    public int Quantity { get; set; }
    public int CurrencyTypeId { get; set; }
    public decimal Price { get; set; }
    public decimal SubTotalExcludingVat { get; set; }
    public decimal VatAmount { get; set; }
    public decimal TotalDiscountAmount { get; set; }
    public decimal NetTotal { get; set; }
}
