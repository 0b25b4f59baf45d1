/*
 * Input shape for bulk product import: one product with its lookup ids and a list of variants,
 * each with stock, prices and combination ids. Nullable ids and prices let a row leave them out,
 * while the non-nullable SourceId and ProductTypeId read as 0 when absent.
 */
using System.Collections.Generic;

namespace MeldeRo.Application.DTOs.Product.ImportProduct.Model;

public class ImportProductModel
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string Model { get; set; }
    public string Mpn { get; set; }
    public int SourceId { get; set; }
    public bool IsActive { get; set; }
    public int SortOrder { get; set; }
    public int? TaxId { get; set; }
    public int? ManufacturerId { get; set; }
    public int? SupplierId { get; set; }
    public int? CategoryId { get; set; }
    public int? CurrencyTypeId { get; set; }
    public int ProductTypeId { get; set; }
    /// <summary>
    /// Not initialised, so a product sent without variants has a null list rather than an empty
    /// one.
    /// </summary>
    public List<ImportProductVariantModel> Variants { get; set; }
}

public class ImportProductVariantModel
{
    /// <summary>
    /// Nullable, so a variant sent without this id reads as null rather than 0.
    /// </summary>
    public int? ProductVariantId { get; set; }
    public string Barcode { get; set; }
    public string StockCode { get; set; }
    public bool IsActive { get; set; }
    public int SortOrder { get; set; }
    public string WareHouseRackNumber { get; set; }
    public int Quantity { get; set; }
    public decimal? PurchasePrice { get; set; }
    public decimal? Price1 { get; set; }
    public decimal? Price2 { get; set; }
    public decimal? Price3 { get; set; }
    public decimal? Price4 { get; set; }
    public List<int> ProductVariantCombinations { get; set; }
}
