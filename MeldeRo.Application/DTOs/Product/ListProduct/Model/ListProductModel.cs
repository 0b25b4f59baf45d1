/*
 * Nested parts of a listed product: its images, its variants with stock, prices and ERP fields,
 * and each variant's combination entries. ListProductResponse holds lists of the first two.
 */
using MeldeRo.Application.DTOs.Source.ListSource.Response;
using System.Collections.Generic;

namespace MeldeRo.Application.DTOs.Product.ListProduct.Model;

public class ListProductImage
{
    public int Id { get; set; }
    public string FileName { get; set; }
    public string LocaleFileName { get; set; }
    public long FileSize { get; set; }
    /// <summary>
    /// Nullable, unlike FileSize above, so a missing value reads as null rather than 0.
    /// </summary>
    public long? LocaleFileSize { get; set; }
    public string FilePath { get; set; }
    public string LocaleFilePath { get; set; }
    public int SortOrder { get; set; }
    public bool IsCover { get; set; }
}

public class ListProductVariant
{
    public int Id { get; set; }
    public ListSourceResponse Source { get; set; }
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
    /// <summary>
    /// ErpId carries a nullable annotation while ErpName does not; both are plain strings and
    /// either can still be null at run time.
    /// </summary>
    public string? ErpId { get; set; }
    public string ErpName { get; set; }
    /// <summary>
    /// Not initialised; it reads as null unless assigned.
    /// </summary>
    public List<ListVariantCombination> VariantCombinations { get; set; }
}

public class ListVariantCombination
{
    public int Id { get; set; }
    public int CombinationId { get; set; }
}
