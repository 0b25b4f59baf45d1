/*
 * Product from a Source with optional links to Tax, Manufacturer, Supplier, Category and
 * CurrencyType. Barcodes, stock codes, quantities and prices are kept on its ProductVariants, and
 * pictures on ProductImages.
 */
using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Domain.Entities;

public class Product : BaseEntity
{
    /// <summary>
    /// Nullable, so a product can exist before it has a DordaVia counterpart.
    /// </summary>
    public int? DordaViaId { get; set; }
    public string Name { get; set; } = null!;
    public string Description { get; set; }
    public string Model { get; set; }
    public string Mpn { get; set; }
    public int SourceId { get; set; }
    public Source Source { get; set; } = null!;
    public bool IsActive { get; set; }
    public int SortOrder { get; set; }
    public int? TaxId { get; set; }
    public Tax Tax { get; set; }
    public int? ManufacturerId { get; set; }
    public Manufacturer Manufacturer { get; set; }
    public int? SupplierId { get; set; }
    public Supplier Supplier { get; set; }
    public int? CategoryId { get; set; }
    public Category Category { get; set; }
    public int? CurrencyTypeId { get; set; }
    public CurrencyType CurrencyType { get; set; }
    /// <summary>
    /// A plain int with no navigation property, unlike the other foreign keys in this class.
    /// </summary>
    public int ProductTypeId { get; set; }
    public string ErpId { get; set; }
    public string ErpName { get; set; }

    public ICollection<ProductImage> ProductImages { get; set; }
    public ICollection<ProductVariant> ProductVariants { get; set; }
}
