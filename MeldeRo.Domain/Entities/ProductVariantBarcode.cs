/*
 * Extra barcode for one ProductVariant, in addition to the variant's own Barcode field. Here the
 * barcode uses the null-forgiving default.
 */
using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Domain.Entities;

public class ProductVariantBarcode : BaseEntity
{
    public int? DordaViaId { get; set; }
    public int ProductVariantId { get; set; }
    public ProductVariant ProductVariant { get; set; } = null!;
    public string Barcode { get; set; } = null!;
}
