/*
 * Customer taken from one Source, holding contact and tax details plus two separate address
 * blocks, one for invoice and one for shipment. Each block can point to a District, which leads on
 * to City and Country. Orders link back to it through Order.CustomerId.
 */
using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Domain.Entities;

public class Customer : BaseEntity
{
    public int DordaViaId { get; set; }
    public int SourceId { get; set; }
    public Source Source { get; set; } = null!;
    public string Code { get; set; } = null!;
    public string Company { get; set; }
    public string FirstName { get; set; } = null!;
    public string LastName { get; set; } = null!;
    public string Email { get; set; } = null!;
    public string MobilePhone { get; set; }
    public string Phone { get; set; }
    public string IdentityNumber { get; set; }
    public string TaxOffice { get; set; }
    public string TaxNumber { get; set; }
    public string InvoiceFullName { get; set; } = null!;
    public string InvoiceAddress { get; set; }
    /// <summary>
    /// Nullable, so an invoice address can be stored before its district is resolved. District
    /// exposes a matching InvoiceCustomers collection.
    /// </summary>
    public int? InvoiceDistrictId { get; set; }
    public District InvoiceDistrict { get; set; }
    public string InvoicePostalCode { get; set; }
    public string InvoiceMobilePhone { get; set; } = null!;
    public string InvoicePhone { get; set; } = null!;
    public string ShipmentFullName { get; set; } = null!;
    public string ShipmentAddress { get; set; }
    /// <summary>
    /// This is a second, independent foreign key to District, which is why District keeps a
    /// separate ShipmentCustomers collection.
    /// </summary>
    public int? ShipmentDistrictId { get; set; }
    public District ShipmentDistrict { get; set; }
    public string ShipmentPostalCode { get; set; }
    public string ShipmentMobilePhone { get; set; } = null!;
    public string ShipmentPhone { get; set; } = null!;
    public string ErpCode { get; set; }

    public ICollection<Order>? Orders { get; set; }
}
