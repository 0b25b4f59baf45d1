/*
 * Currency lookup with a Code. A product may leave it unset, but every order line requires one
 * through OrderProduct.CurrencyTypeId.
 */
using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Domain.Entities;

public class CurrencyType : BaseEntity
{
    public int DordaViaId { get; set; }
    public string Name { get; set; } = null!;
    public string Code { get; set; } = null!;

    public ICollection<OrderProduct>? OrderProducts { get; set; }
    public ICollection<Product>? Products { get; set; }
}
