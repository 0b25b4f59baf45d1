using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Domain.Entities;

/// <summary>
/// Supplier scoped to a Source; DordaViaId is null until it is matched there.
/// </summary>
public class Supplier : BaseEntity
{
    public int? DordaViaId { get; set; }
    public string Name { get; set; } = null!;
    public int SourceId { get; set; }
    public Source Source { get; set; } = null!;
    public string ErpId { get; set; }
    public string ErpName { get; set; }

    public ICollection<Product>? Products { get; set; }
}
