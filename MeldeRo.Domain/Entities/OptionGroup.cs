using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Domain.Entities;

/// <summary>
/// Option group owned by a Source that holds OptionValues. DordaViaId is nullable, so a group can
/// exist without a DordaVia link.
/// </summary>
public class OptionGroup : BaseEntity
{
    public int? DordaViaId { get; set; }
    public string Name { get; set; } = null!;
    public bool IsColor { get; set; }
    public int SourceId { get; set; }
    public Source Source { get; set; } = null!;
    public string ErpId { get; set; }
    public string ErpName { get; set; }

    public ICollection<OptionValue> OptionValues { get; set; }
}
