/*
 * Shape of a single order returned to callers: header identifiers, nested lookup records for
 * source, status, customer, cargo, districts and payment type, flat buyer contact and tax fields,
 * invoice and shipment address blocks, the product lines and the money totals. It holds data only;
 * nothing here computes the totals or checks them against the lines in OrderProducts.
 */
using MeldeRo.Application.DTOs.CargoCompany.ListCargoCompany.Response;
using MeldeRo.Application.DTOs.CargoFeeType.ListCargoFeeType.Response;
using MeldeRo.Application.DTOs.Customer.ReadCustomer.Response;
using MeldeRo.Application.DTOs.Location.ListDistrict.Response;
using MeldeRo.Application.DTOs.Order.ReadOrder.Model;
using MeldeRo.Application.DTOs.OrderStatus.ListOrderStatus.Response;
using MeldeRo.Application.DTOs.PaymentType.ListPaymentType.Response;
using MeldeRo.Application.DTOs.Source.ListSource.Response;
using System;
using System.Collections.Generic;

namespace MeldeRo.Application.DTOs.Order.ReadOrder.Response;

public class ReadOrderResponse
{
    public int Id { get; set; }
    public string No { get; set; }
    public string SourceOrderId { get; set; }
    /// <summary>
    /// Non-nullable, so an order built without a source date reads as DateTime.MinValue rather than
    /// null.
    /// </summary>
    public DateTime SourceOrderDate { get; set; }
    /// <summary>
    /// Not initialised here; it stays null unless whoever builds the response assigns a list.
    /// </summary>
    public List<ListOrderProduct> OrderProducts { get; set; }
    public ListSourceResponse Source { get; set; }
    public ListOrderStatusResponse OrderStatus { get; set; }
    /// <summary>
    /// Nested customer record; the flat contact and tax fields below sit beside it, and nothing in
    /// this type keeps the two in step.
    /// </summary>
    public ReadCustomerResponse Customer { get; set; }
    public string CustomerCode { get; set; }
    public string Company { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string MobilePhone { get; set; }
    public string Phone { get; set; }
    public string TaxOffice { get; set; }
    public string TaxNo { get; set; }
    public string IdentityNumber { get; set; }
    public ListCargoCompanyResponse CargoCompany { get; set; }
    public ListCargoFeeTypeResponse CargoFeeType { get; set; }
    /// <summary>
    /// Nullable, so a missing fee can be told apart from a fee of zero.
    /// </summary>
    public decimal? CargoFee { get; set; }
    public string CargoCode { get; set; }
    /// <summary>
    /// Both dates are nullable, unlike SourceOrderDate, so unset values read as null.
    /// </summary>
    public DateTime? InvoiceDate { get; set; }
    public DateTime? ShipmentDate { get; set; }
    /// <summary>
    /// Ödeme bilgileri
    /// </summary>
    public string InvoiceNumber { get; set; }
    public string InvoiceFullName { get; set; }
    public string InvoicePostalCode { get; set; }
    public string InvoiceAddress { get; set; }
    public ListDistrictResponse InvoiceDistrict { get; set; }
    public string InvoiceMobilePhone { get; set; }
    public string InvoicePhone { get; set; }
    /// <summary>
    /// Kargo-Teslimat bilgileri
    /// </summary>
    public string ShipmentNumber { get; set; }
    public string ShipmentFullName { get; set; }
    public string ShipmentPostalCode { get; set; }
    public string ShipmentAddress { get; set; }
    /// <summary>
    /// Uses the same district type as InvoiceDistrict, so both address blocks carry districts in
    /// one shape.
    /// </summary>
    public ListDistrictResponse ShipmentDistrict { get; set; }
    public string ShipmentMobilePhone { get; set; }
    public string ShipmentPhone { get; set; }
    /// <summary>
    /// Fatura toplamları
    /// </summary>
    public int TotalProductCount { get; set; }
    public decimal SubTotalExcludingVat { get; set; }
    public decimal VatAmount { get; set; }
    public decimal TotalDiscountAmount { get; set; }
    public decimal NetTotal { get; set; }
    public decimal GrossTotal { get; set; }
    public ListPaymentTypeResponse PaymentType { get; set; }
    /// <summary>
    /// A plain bool, so it reads false when not set.
    /// </summary>
    public bool IsSync { get; set; }
    public string ErpCode { get; set; }
    public string Note { get; set; }
}
