/*
 * One product as listed to callers: its text fields, nested source, tax, manufacturer, supplier,
 * category and currency records, ERP fields, and lists of images and variants built from the types
 * in ListProductModel.
 */
using MeldeRo.Application.DTOs.Category.ListCategory.Response;
using MeldeRo.Application.DTOs.CurrencyType.ListCurrencyType.Response;
using MeldeRo.Application.DTOs.Manufacturer.ListManufacturer.Response;
using MeldeRo.Application.DTOs.Product.ListProduct.Model;
using MeldeRo.Application.DTOs.Source.ListSource.Response;
using MeldeRo.Application.DTOs.Supplier.ListSupplier.Response;
using MeldeRo.Application.DTOs.Tax.ListTax.Response;
using System.Collections.Generic;

namespace MeldeRo.Application.DTOs.Product.ListProduct.Response;
public class ListProductResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string Model { get; set; }
    public string Mpn { get; set; }
    public ListSourceResponse Source { get; set; }
    public bool IsActive { get; set; }
    public int SortOrder { get; set; }
    public ListTaxResponse Tax { get; set; }
    public ListManufacturerResponse Manufacturer { get; set; }
    public ListSupplierResponse Supplier { get; set; }
    public ListCategoryResponse Category { get; set; }
    public ListCurrencyTypeResponse CurrencyType { get; set; }
    /// <summary>
    /// ProductTypeId stays a bare int while the other lookups are nested records.
    /// </summary>
    public int ProductTypeId { get; set; }
    /// <summary>
    /// Only ErpId is annotated nullable; ErpName is not, though neither is initialised.
    /// </summary>
    public string? ErpId { get; set; }
    public string ErpName { get; set; }
    /// <summary>
    /// Both lists are left uninitialised and read as null unless assigned.
    /// </summary>
    public List<ListProductImage> ProductImages { get; set; }
    public List<ListProductVariant> ProductVariants { get; set; }
}
