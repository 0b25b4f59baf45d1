/*
 * One variant in a read result: its Id, Barcode and list of combination entries, each with its own
 * Id.
 */
using System.Collections.Generic;

namespace MeldeRo.Application.DTOs.Product.ReadProduct.Model;
public class ReadProductModel
{
    public int Id { get; set; }
    public string Barcode { get; set; }
    public List<ReadProductVariantCombinationModel> VariantCombinations { get; set; }
}

public class ReadProductVariantCombinationModel
{
    public int CombinationId { get; set; }
    public int Id { get; set; }
}
