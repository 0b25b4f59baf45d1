/*
 * A single value inside one OptionGroup, also scoped to a Source. Product variants link to these
 * values through ProductVariantCombination rows rather than directly.
 */
using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Domain.Entities;

public class OptionValue : BaseEntity
{
    public int? DordaViaId { get; set; }
    public int OptionGroupId { get; set; }
    public OptionGroup OptionGroup { get; set; } = null!;
    public string Name { get; set; } = null!;
    public int SourceId { get; set; }
    public Source Source { get; set; } = null!;
    public string ErpId { get; set; }
    public string ErpName { get; set; }

    public ICollection<ProductVariantCombination> ProductVariantCombinations { get; set; }
}
