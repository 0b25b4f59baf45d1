/*
 * Origin record for the entities that carry a SourceId. Each collection here is the other side of
 * that foreign key on Category, Customer, Manufacturer, OptionGroup, OptionValue, Order, Product,
 * ProductVariant and Supplier.
 */
using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Domain.Entities;

public class Source : BaseEntity
{
    /// <summary>
    /// Non-nullable here, while several Source-scoped entities such as Product and Category have a
    /// nullable DordaViaId.
    /// </summary>
    public int DordaViaId { get; set; }
    public string Name { get; set; } = null!;

    public ICollection<Category>? Categories { get; set; }
    public ICollection<Customer>? Customers { get; set; }
    public ICollection<Manufacturer>? Manufacturers { get; set; }
    public ICollection<OptionGroup>? OptionGroups { get; set; }
    public ICollection<OptionValue>? OptionValues { get; set; }
    public ICollection<Order>? Orders { get; set; }
    public ICollection<Product>? Products { get; set; }
    public ICollection<ProductVariant>? ProductVariants { get; set; }
    public ICollection<Supplier>? Suppliers { get; set; }
}
