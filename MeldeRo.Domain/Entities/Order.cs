/*
 * Order taken from a Source. Next to its Customer link, it keeps its own copy of the customer's
 * name, contact, tax and invoice and shipment address fields. Its lines are OrderProduct rows.
 * Status, payment type, cargo fee type and carrier are referenced by id to their lookup entities.
 * Totals and sync flags sit on the order itself.
 */
using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Domain.Entities;

public class Order : BaseEntity
{
    public int DordaViaId { get; set; }
    public string No { get; set; }
    /// <summary>
    /// The order's id and date as given by the originating Source, kept apart from this entity's
    /// own Id and CreatedAt.
    /// </summary>
    public string SourceOrderId { get; set; } = null!;
    public DateTime SourceOrderDate { get; set; }
    public int SourceId { get; set; }
    public Source Source { get; set; } = null!;
    public int OrderStatusId { get; set; }
    public OrderStatus OrderStatus { get; set; } = null!;
    public int CustomerId { get; set; }
    public Customer Customer { get; set; } = null!;
    /// <summary>
    /// These copied customer fields sit beside CustomerId and are not read through it, so they can
    /// differ from the current Customer record.
    /// </summary>
    public string CustomerCode { get; set; } = null!;
    public string Company { get; set; }
    public string FirstName { get; set; } = null!;
    public string LastName { get; set; } = null!;
    public string Email { get; set; }
    public string MobilePhone { get; set; }
    public string Phone { get; set; }
    public string TaxOffice { get; set; }
    public string TaxNo { get; set; }
    public string IdentityNumber { get; set; }
    /// <summary>
    /// Nullable, unlike CargoFeeTypeId below, so an order can exist with no carrier assigned.
    /// </summary>
    public int? CargoCompanyId { get; set; }
    public CargoCompany CargoCompany { get; set; }
    public int CargoFeeTypeId { get; set; }
    public CargoFeeType CargoFeeType { get; set; } = null!;
    /// <summary>
    /// A nullable amount, so a missing fee can be told apart from a fee of zero.
    /// </summary>
    public decimal? CargoFee { get; set; }
    public string CargoCode { get; set; }
    public DateTime? InvoiceDate { get; set; }
    public DateTime? ShipmentDate { get; set; }
    public string InvoiceNumber { get; set; }
    public string InvoiceFullName { get; set; } = null!;
    public string InvoicePostalCode { get; set; }
    public string InvoiceAddress { get; set; }
    /// <summary>
    /// Invoice and shipment districts are nullable, the same as on Customer.
    /// </summary>
    public int? InvoiceDistrictId { get; set; }
    public District InvoiceDistrict { get; set; }
    public string InvoiceMobilePhone { get; set; } = null!;
    public string InvoicePhone { get; set; } = null!;
    public string ShipmentNumber { get; set; }
    public string ShipmentFullName { get; set; } = null!;
    public string ShipmentPostalCode { get; set; }
    public string ShipmentAddress { get; set; }
    public int? ShipmentDistrictId { get; set; }
    public District ShipmentDistrict { get; set; }
    public string ShipmentMobilePhone { get; set; } = null!;
    public string ShipmentPhone { get; set; } = null!;
    public int TotalProductCount { get; set; }
    /// <summary>
    /// Order-level amounts. OrderProduct has per-line fields with the same names.
    /// </summary>
    public decimal SubTotalExcludingVat { get; set; }
    public decimal VatAmount { get; set; }
    public decimal TotalDiscountAmount { get; set; }
    public decimal NetTotal { get; set; }
    public decimal GrossTotal { get; set; }
    public int PaymentTypeId { get; set; }
    public PaymentType PaymentType { get; set; } = null!;
    /// <summary>
    /// IsSync and IsInvoiceSent are plain flags, separate from the inherited IsDirty.
    /// </summary>
    public bool IsSync { get; set; }
    public bool IsInvoiceSent { get; set; }
    public string ErpCode { get; set; }
    public string Note { get; set; } = null!;

    public ICollection<OrderProduct>? OrderProducts { get; set; }
}
