/*
 * Cargo fee type lookup keyed by DordaViaId; each order must reference one through the
 * non-nullable Order.CargoFeeTypeId.
 */
using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Domain.Entities;

public class CargoFeeType : BaseEntity
{
    public int DordaViaId { get; set; }
    public string Name { get; set; } = null!;

    public ICollection<Order>? Orders { get; set; }
}
