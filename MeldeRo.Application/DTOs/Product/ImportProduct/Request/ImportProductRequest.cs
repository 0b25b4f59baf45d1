/*
 * Wraps the products to import; ProductList starts as an empty list rather than null.
 */
using MeldeRo.Application.DTOs.Product.ImportProduct.Model;
using System.Collections.Generic;

namespace MeldeRo.Application.DTOs.Product.ImportProduct.Request;
public class ImportProductRequest
{
    public List<ImportProductModel> ProductList { get; set; } = new List<ImportProductModel>();
}
