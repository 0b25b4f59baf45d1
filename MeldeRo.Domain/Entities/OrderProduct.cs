/*
 * One line of an Order that references the ProductVariant sold. It also copies the product name,
 * model, stock code and barcode, so the line keeps those values on its own. Each line carries its
 * own tax rate, price, quantity, totals and required currency.
 */
using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Domain.Entities;

public class OrderProduct : BaseEntity
{
    public int DordaViaId { get; set; }
    public int OrderId { get; set; }
    public Order Order { get; set; } = null!;
    public int ProductVariantId { get; set; }
    public ProductVariant ProductVariant { get; set; }
    public string ProductName { get; set; } = null!;
    public string Model { get; set; }
    public string StockCode { get; set; }
    public string Barcode { get; set; }
    /// <summary>
    /// These are decimals, matching the order-level totals on Order, with SubTotalExcludingVat,
    /// VatAmount, TotalDiscountAmount and NetTotal repeated per line.
    /// </summary>
    public decimal TaxRate { get; set; }
    public decimal SalePrice { get; set; }
    public int Quantity { get; set; }
    public decimal SubTotalExcludingVat { get; set; }
    public decimal VatAmount { get; set; }
    public decimal TotalDiscountAmount { get; set; }
    public decimal NetTotal { get; set; }
    public int CurrencyTypeId { get; set; }
    public CurrencyType CurrencyType { get; set; } = null!;
}
