/*
 * Cargo carrier lookup tied to its DordaVia record by DordaViaId; orders point to it through the
 * nullable Order.CargoCompanyId.
 */
using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Domain.Entities;

public class CargoCompany : BaseEntity
{
    public int DordaViaId { get; set; }
    public string Name { get; set; } = null!;
    public string TaxNumber { get; set; } = null!;

    public ICollection<Order>? Orders { get; set; }
}
