/*
 * Variant of a Product, scoped to a Source, holding barcode, stock code, warehouse rack, quantity
 * and prices. Its option values come through ProductVariantCombination rows, extra barcodes
 * through ProductVariantBarcode, and order lines reference it through OrderProduct.
 */
using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Domain.Entities;

public class ProductVariant : BaseEntity
{
    public int? DordaViaId { get; set; }
    public int ProductId { get; set; }
    public Product Product { get; set; } = null!;
    public int SourceId { get; set; }
    public Source Source { get; set; } = null!;
    public string Barcode { get; set; }
    public string StockCode { get; set; }
    public bool IsActive { get; set; }
    public int SortOrder { get; set; }
    public string WareHouseRackNumber { get; set; }
    public int Quantity { get; set; }
    /// <summary>
    /// The purchase price and the four numbered prices are all nullable decimals, so any of them
    /// may be unset.
    /// </summary>
    public decimal? PurchasePrice { get; set; }
    public decimal? Price1 { get; set; }
    public decimal? Price2 { get; set; }
    public decimal? Price3 { get; set; }
    public decimal? Price4 { get; set; }
    public string ErpId { get; set; }
    public string ErpName { get; set; }

    public ICollection<OrderProduct> OrderProducts { get; set; }
    public ICollection<ProductVariantBarcode> ProductVariantBarcodes { get; set; }
    public ICollection<ProductVariantCombination> ProductVariantCombinations { get; set; }
}
