using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Domain.Entities;

/// <summary>
/// Order status lookup; DordaViaId links it to the DordaVia value.
/// </summary>
public class OrderStatus : BaseEntity
{
    public int DordaViaId { get; set; }
    public string Name { get; set; } = null!;

    public ICollection<Order>? Orders { get; set; }
}
