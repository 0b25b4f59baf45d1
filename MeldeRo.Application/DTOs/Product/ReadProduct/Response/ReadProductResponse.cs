/*
 * A product Id with its variants, each described by a ReadProductModel.
 */
using MeldeRo.Application.DTOs.Product.ReadProduct.Model;
using System.Collections.Generic;

namespace MeldeRo.Application.DTOs.Product.ReadProduct.Response;
public class ReadProductResponse
{
    public int Id { get; set; }
    public List<ReadProductModel> ProductVariants { get; set; }
}
