using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Domain.Entities;

public class Category : BaseEntity
{
    /// <summary>
    /// Nullable, so a category can exist before it has a DordaVia counterpart.
    /// </summary>
    public int? DordaViaId { get; set; }
    /// <summary>
    /// Null marks a root category; SubCategories is the inverse side of this self-reference.
    /// </summary>
    public int? ParentId { get; set; }
    public Category? Parent { get; set; }
    public string Name { get; set; } = null!;
    public int SourceId { get; set; }
    public Source Source { get; set; } = null!;
    public string ErpId { get; set; }
    public string ErpName { get; set; }
    public ICollection<Product> Products { get; set; }
    public ICollection<Category>? SubCategories { get; set; }
}
