/*
 * Join row that links one ProductVariant to one OptionValue; a variant's full set of options is
 * the set of these rows.
 */
using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Domain.Entities;

public class ProductVariantCombination : BaseEntity
{
    public int? DordaViaId { get; set; }
    public int ProductVariantId { get; set; }
    public ProductVariant ProductVariant { get; set; } = null!;
    public int OptionValueId { get; set; }
    public OptionValue OptionValue { get; set; }
}
