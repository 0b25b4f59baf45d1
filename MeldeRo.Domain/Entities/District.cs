/*
 * District at the lowest level of the location chain, under one City. Customers and orders can
 * each reference it in two roles, for invoice and for shipment addresses.
 */
using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Domain.Entities;

public class District : BaseEntity
{
    public int DordaViaId { get; set; }
    public int CityId { get; set; }
    public City City { get; set; } = null!;
    public string Name { get; set; } = null!;
    public string ErpCode { get; set; }
    public string ErpName { get; set; }

    /// <summary>
    /// There is one collection per role because Customer and Order each carry two District foreign
    /// keys.
    /// </summary>
    public ICollection<Customer>? InvoiceCustomers { get; set; }
    public ICollection<Customer>? ShipmentCustomers { get; set; }

    public ICollection<Order>? InvoiceOrders { get; set; }
    public ICollection<Order>? ShipmentOrders { get; set; }
}
