/*
 * Holds the key, timestamps and dirty flag that every entity class in this domain inherits.
 */
namespace MeldeRo.Domain.Entities.Common;

public class BaseEntity
{
    public int Id { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime? UpdatedAt { get; set; }
    /// <summary>
    /// Starts as true, so every newly constructed entity is dirty.
    /// </summary>
    public bool IsDirty { get; set; } = true;
}
