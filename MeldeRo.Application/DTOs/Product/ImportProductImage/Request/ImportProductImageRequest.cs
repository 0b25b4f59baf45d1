/*
 * Pairs an Id with the images to import; Images starts as an empty list.
 */
using MeldeRo.Application.DTOs.Product.ImportProductImage.Model;
using System.Collections.Generic;

namespace MeldeRo.Application.DTOs.Product.ImportProductImage.Request;

public class ImportProductImageRequest
{
    public int Id { get; set; }
    public List<ImportProductImageModel> Images { get; set; } = new();
}
