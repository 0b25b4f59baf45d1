/*
 * Tax lookup with a decimal Rate; products link to it optionally through the nullable
 * Product.TaxId.
 */
using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Domain.Entities;

public class Tax : BaseEntity
{
    public int DordaViaId { get; set; }
    public string Name { get; set; } = null!;
    public decimal Rate { get; set; }

    public ICollection<Product>? Products { get; set; }
}
