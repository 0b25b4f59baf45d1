/*
 * Payment type lookup keyed by DordaViaId; every order references one through the non-nullable
 * Order.PaymentTypeId.
 */
using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Domain.Entities;

public class PaymentType : BaseEntity
{
    public int DordaViaId { get; set; }
    public string Name { get; set; } = null!;

    public ICollection<Order>? Orders { get; set; }
}
