/*
 * Copies orders, their customers and their order lines from the DordaVia platform into the local
 * database, and lets other code read and flag those orders for later accounting and invoice steps.
 * ImportAsync checks a platform setting, lists orders, and loads the local lookup tables into maps
 * keyed by platform id. For each order it fetches the detail and customer data, creates missing
 * districts through EnsureDistrictExistsAsync, and inserts or updates the customer, order and
 * lines, saving after each write. GetUnsyncedOrdersAsync pairs with UpdateSyncStatusAsync through
 * the IsSync flag, and GetOrdersPendingInvoiceSyncAsync pairs with MarkInvoiceSentAsync through
 * IsInvoiceSent. The maps and id sets exist only for one ImportAsync call; only the district map
 * is passed to another method and grown there.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Abstractions.Vendor.DordaVia;
using MeldeRo.Application.DTOs.Netsis.ReadNetsis.Request;
using MeldeRo.Application.DTOs.NebimV3.ReadNebimV3.Request;
using MeldeRo.Application.DTOs.Order.InvoiceSync;
using MeldeRo.Application.DTOs.Order.ListOrder.Request;
using MeldeRo.Domain.Entities;
using MeldeRo.Application.DTOs.Order.ReadOrder.Request;
using MeldeRo.Application.DTOs.Customer.ReadCustomer.Request;
using MeldeRo.Application.Repositories;
using MeldeRo.Application.Repositories.CargoCompany;
using MeldeRo.Application.Repositories.CargoFeeType;
using MeldeRo.Application.Repositories.Customer;
using MeldeRo.Application.Repositories.CurrencyType;
using MeldeRo.Application.Repositories.District;
using MeldeRo.Application.Repositories.Order;
using MeldeRo.Application.Repositories.OrderProduct;
using MeldeRo.Application.Repositories.OrderStatus;
using MeldeRo.Application.Repositories.PaymentType;
using MeldeRo.Application.Repositories.ProductVariant;
using MeldeRo.Application.Repositories.Source;
using MeldeRo.Application.Repositories.Tax;
using Customer = MeldeRo.Domain.Entities.Customer;
using Order = MeldeRo.Domain.Entities.Order;
using OrderProduct = MeldeRo.Domain.Entities.OrderProduct;

namespace MeldeRo.Persistence.Services;

/// <summary>
/// Holds only injected dependencies in readonly fields, so no import state carries over between
/// calls; each ImportAsync run rebuilds its maps and id sets from the database.
/// </summary>
public class OrderService : IOrderService
{
    private readonly ILogger<OrderService> _logger;
    /// <summary>
    /// The only source of platform data here: settings, the order list, order and customer details,
    /// and the district, city and country records used to fill gaps in the local address tables.
    /// </summary>
    private readonly IDordaViaClient _dordaViaClient;
    private readonly IOrderReadRepository _orderReadRepository;
    private readonly IOrderWriteRepository _orderWriteRepository;
    private readonly IOrderProductReadRepository  _orderProductReadRepository;
    private readonly IOrderProductWriteRepository _orderProductWriteRepository;
    private readonly ICustomerReadRepository _customerReadRepository;
    private readonly ICustomerWriteRepository _customerWriteRepository;
    private readonly ISourceReadRepository _sourceReadRepository;
    private readonly IOrderStatusReadRepository _orderStatusReadRepository;
    private readonly ICargoCompanyReadRepository _cargoCompanyReadRepository;
    private readonly ICargoFeeTypeReadRepository _cargoFeeTypeReadRepository;
    /// <summary>
    /// Read once per import to build the district map; districts created during the run go through
    /// _districtService, not this repository.
    /// </summary>
    private readonly IDistrictReadRepository _districtReadRepository;
    private readonly IPaymentTypeReadRepository _paymentTypeReadRepository;
    private readonly IProductVariantReadRepository _productVariantReadRepository;
    private readonly ICurrencyTypeReadRepository _currencyTypeReadRepository;
    private readonly ITaxReadRepository _taxReadRepository;
    /// <summary>
    /// The country, city and district services are used only inside EnsureDistrictExistsAsync,
    /// where a missing address chain is created from country down to district.
    /// </summary>
    private readonly ICountryService _countryService;
    private readonly ICityService _cityService;
    private readonly IDistrictService _districtService;
    /// <summary>
    /// Shared by every write in this class; each Add or Update is followed directly by SaveAsync,
    /// so each record is stored before the next step runs.
    /// </summary>
    private readonly IUnitOfWork  _unitOfWork;

    /// <summary>
    /// Every argument is stored as given with no checks, so a null dependency fails only when a
    /// method first uses it.
    /// </summary>
    public OrderService(ILogger<OrderService> logger, IDordaViaClient dordaViaClient,
        IOrderReadRepository orderReadRepository, IOrderWriteRepository orderWriteRepository,
        IOrderProductReadRepository orderProductReadRepository,
        IOrderProductWriteRepository orderProductWriteRepository,
        ICustomerReadRepository customerReadRepository, ICustomerWriteRepository  customerWriteRepository,
        ISourceReadRepository sourceReadRepository,
        IOrderStatusReadRepository orderStatusReadRepository,
        ICargoCompanyReadRepository cargoCompanyReadRepository,
        ICargoFeeTypeReadRepository cargoFeeTypeReadRepository,
        IDistrictReadRepository districtReadRepository,
        IPaymentTypeReadRepository paymentTypeReadRepository,
        IProductVariantReadRepository productVariantReadRepository,
        ICurrencyTypeReadRepository currencyTypeReadRepository,
        ITaxReadRepository taxReadRepository,
        ICountryService countryService,
        ICityService cityService,
        IDistrictService districtService,
        IUnitOfWork unitOfWork)
    {
        _logger = logger;
        _dordaViaClient = dordaViaClient;
        _orderReadRepository = orderReadRepository;
        _orderWriteRepository = orderWriteRepository;
        _orderProductReadRepository = orderProductReadRepository;
        _orderProductWriteRepository = orderProductWriteRepository;
        _customerReadRepository = customerReadRepository;
        _customerWriteRepository = customerWriteRepository;
        _sourceReadRepository = sourceReadRepository;
        _orderStatusReadRepository = orderStatusReadRepository;
        _cargoCompanyReadRepository = cargoCompanyReadRepository;
        _cargoFeeTypeReadRepository = cargoFeeTypeReadRepository;
        _districtReadRepository = districtReadRepository;
        _paymentTypeReadRepository = paymentTypeReadRepository;
        _productVariantReadRepository = productVariantReadRepository;
        _currencyTypeReadRepository = currencyTypeReadRepository;
        _taxReadRepository = taxReadRepository;
        _countryService = countryService;
        _cityService = cityService;
        _districtService = districtService;
        _unitOfWork = unitOfWork;
    }

    /// <summary>
    /// orderSourceConfig is compared with the SyncOrderSource enum values as plain ints. Nothing is
    /// returned; success, skips and counts show only in the log, and errors never reach the caller
    /// because the whole body sits inside one try block.
    /// </summary>
    public async Task ImportAsync(int orderSourceConfig, CancellationToken cancellationToken = default)
    {
        // The catch below also receives an OperationCanceledException raised through
        // cancellationToken, so a cancelled run is logged as an error and ends without throwing.
        try
        {
            // Stays false unless the chosen setting reports OrderSync as false; its value is then
            // sent as IsManualTransfer in the list request.
            var isManualTransfer = false;

            // Only the Netsis and NebimV3 settings are checked against the accounting system. Any
            // other value skips these checks and imports with IsManualTransfer left false.
            if (orderSourceConfig == (int)Domain.Enums.SyncOrderSource.Netsis)
            {
                // A new request with no fields set reads the setting record.
                var netsisResponse =
                    await _dordaViaClient.ReadNetsisAsync(new ReadNetsisRequest(), cancellationToken);
                
                // A failed or empty response ends the import without any log entry, before the
                // start message is written.
                if (!netsisResponse.Success || netsisResponse.Data == null)
                    return;

                // Status false stops the whole import. OrderSync false still imports, but asks the
                // list endpoint for manual-transfer orders.
                if(!netsisResponse.Data.Status)
                    return;

                if (!netsisResponse.Data.OrderSync)
                    isManualTransfer = true;
            }
            else if (orderSourceConfig == (int)Domain.Enums.SyncOrderSource.NebimV3)
            {
                // Same three checks as the branch above, applied to the other setting record.
                var nebimResponse =
                    await _dordaViaClient.ReadNebimV3Async(new ReadNebimV3Request(), cancellationToken);
                
                // As above, a failed read ends the run silently.
                if (!nebimResponse.Success || nebimResponse.Data == null)
                    return;
                
                if(!nebimResponse.Data.Status)
                    return;
                
                if (!nebimResponse.Data.OrderSync)
                    isManualTransfer = true;
            }

            // Written only after the setting checks pass, so a run that stops at one of the silent
            // returns leaves nothing in the log.
            _logger.LogInformation("Siparis senkronizasyonu baslatildi");

            // The order list is fetched once; each item it returns is then read in detail, one at
            // a time, inside the loop.
            var listResponse =
                await _dordaViaClient.ListOrderAsync(new ListOrderRequest { IsManualTransfer = isManualTransfer }, cancellationToken);

            // An empty but successful list is not a failure: the loop runs zero times and the
            // completion message reports 0 orders and 0 lines.
            if (!listResponse.Success || listResponse.Data == null)
            {
                _logger.LogWarning("Siparisler alinamadi veya bos dondu");
                return;
            }

            // Both counters appear only in the final log line and are not returned.
            var orderCount = 0;
            var orderProductCount = 0;

            // Every lookup table is read in full before the loop, so the per-order code resolves
            // platform ids from memory. Rows that other code adds to these tables during the run
            // are not seen.
            var allSources = await _sourceReadRepository.GetAll(false).ToListAsync(cancellationToken);
            // Rows with DordaViaId 0 are left out of every lookup map. A duplicate non-zero
            // DordaViaId makes ToDictionary throw, and the outer catch then ends the whole run
            // before any order is processed.
            var sourceMap = allSources.Where(x => x.DordaViaId != 0)
                .ToDictionary(x => x.DordaViaId, x => x);

            // Each map below is keyed by platform id and holds the whole local entity, whose own
            // Id is what gets written to the order or line.
            var allOrderStatuses = await _orderStatusReadRepository.GetAll(false).ToListAsync(cancellationToken);
            var orderStatusMap = allOrderStatuses.Where(x => x.DordaViaId != 0)
                .ToDictionary(x => x.DordaViaId, x => x);

            var allPaymentTypes = await _paymentTypeReadRepository.GetAll(false).ToListAsync(cancellationToken);
            var paymentTypeMap = allPaymentTypes.Where(x => x.DordaViaId != 0)
                .ToDictionary(x => x.DordaViaId, x => x);
            
            var allCargoCompanies = await _cargoCompanyReadRepository.GetAll(false).ToListAsync(cancellationToken);
            var cargoCompanyMap = allCargoCompanies.Where(x => x.DordaViaId != 0)
                .ToDictionary(x => x.DordaViaId, x => x);

            var allCargoFeeTypes = await _cargoFeeTypeReadRepository.GetAll(false).ToListAsync(cancellationToken);
            var cargoFeeTypeMap = allCargoFeeTypes.Where(x => x.DordaViaId != 0)
                .ToDictionary(x => x.DordaViaId, x => x);

            var allCurrencyTypes = await _currencyTypeReadRepository.GetAll(false).ToListAsync(cancellationToken);
            var currencyTypeMap = allCurrencyTypes.Where(x => x.DordaViaId != 0)
                .ToDictionary(x => x.DordaViaId, x => x);

            var allTaxes = await _taxReadRepository.GetAll(false).ToListAsync(cancellationToken);
            var taxMap = allTaxes.Where(x => x.DordaViaId != 0)
                .ToDictionary(x => x.DordaViaId, x => x);

            var allDistricts = await _districtReadRepository.GetAll(false).ToListAsync(cancellationToken);
            // Unlike the other maps, this one holds only local ids and changes during the run:
            // EnsureDistrictExistsAsync adds each district it creates, so later orders find it
            // without another request.
            var districtIdMap = allDistricts.Where(x => x.DordaViaId != 0)
                .ToDictionary(x => x.DordaViaId, x => x.Id);
            
            var allProductVariants = await _productVariantReadRepository.GetAll(false).ToListAsync(cancellationToken);
            // DordaViaId is nullable on variants, so both null and 0 are excluded before the key is
            // unwrapped.
            var productVariantIdMap = allProductVariants.Where(x => x.DordaViaId != null && x.DordaViaId != 0)
                .ToDictionary(x => x.DordaViaId!.Value, x => x.Id);

            // These sets are loaded once so each order can choose update or insert without a query
            // per row. After each insert the new id is added, so a repeated id later in the same
            // run updates the row instead of inserting it twice.
            var customerDordaViaIds = new HashSet<int>((await _customerReadRepository.GetAll(false).Select(x => x.DordaViaId).ToListAsync(cancellationToken)).Where(x => x != 0));
            var orderDordaViaIds = new HashSet<int>((await _orderReadRepository.GetAll(false).Select(x => x.DordaViaId).ToListAsync(cancellationToken)).Where(x => x != 0));
            var orderProductDordaViaIds = new HashSet<int>((await _orderProductReadRepository.GetAll(false).Select(x => x.DordaViaId).ToListAsync(cancellationToken)).Where(x => x != 0));
            
            // Items are handled strictly one after another. Problems with a single order end in
            // continue, so the next item still runs. Only an exception leaves the loop, and then
            // every remaining item is dropped.
            foreach (var item in listResponse.Data)
            {
                // The list item supplies only the id; all data written below comes from this
                // detail call and the customer call that follows.
                var detailResponse = await _dordaViaClient.ReadOrderAsync(
                    new ReadOrderRequest { OrderId = item.Id }, cancellationToken);

                // A failed detail read skips only this item, and nothing has been written for it
                // yet.
                if (!detailResponse.Success || detailResponse.Data == null)
                {
                    _logger.LogWarning("Siparis detayi alinamadi. DordaViaId: {DordaViaId}", item.Id);
                    continue;
                }
                
                var detail = detailResponse.Data;
                
                // Districts are created before the null check below so that every later
                // districtIdMap lookup can find them. A district may still be missing from the map
                // if its creation failed, and the district id written below is then null.
                if (detail.InvoiceDistrict != null)
                    await EnsureDistrictExistsAsync(detail.InvoiceDistrict.Id, districtIdMap, cancellationToken);
                // Example: when the invoice and shipment districts are both 501, the first call
                // adds 501 to the map and this second call returns at once.
                if (detail.ShipmentDistrict != null)
                    await EnsureDistrictExistsAsync(detail.ShipmentDistrict.Id, districtIdMap, cancellationToken);
                if (detail.Customer?.InvoiceDistrict != null)
                    await EnsureDistrictExistsAsync(detail.Customer.InvoiceDistrict.Id, districtIdMap, cancellationToken);
                if (detail.Customer?.ShipmentDistrict != null)
                    await EnsureDistrictExistsAsync(detail.Customer.ShipmentDistrict.Id, districtIdMap, cancellationToken);
                
                // An order is skipped without a log entry when any of its four district references
                // is absent. The districts already created above stay in the database.
                if (detail.InvoiceDistrict == null ||
                    detail.ShipmentDistrict == null ||
                    detail.Customer?.InvoiceDistrict == null ||
                    detail.Customer?.ShipmentDistrict == null)
                {
                    continue;
                }
                
                // Every variant is checked before anything is written, so no customer row is saved
                // for an order that would be dropped over a missing variant. An order with no
                // lines passes this check.
                if (detail.OrderProducts != null && detail.OrderProducts.Count > 0)
                {
                    bool allProductsFound = true;
                    foreach (var op in detail.OrderProducts)
                    {
                        // One unknown variant is enough to drop the whole order; the loop stops at
                        // the first one and logs only that id.
                        if (!productVariantIdMap.ContainsKey(op.ProductVariantId))
                        {
                            _logger.LogWarning(
                                "Siparis urunu icin urun varyanti bulunamadi, siparis atlaniyor. Order DordaViaId: {OrderDordaViaId}, ProductVariant DordaViaId: {ProductVariantDordaViaId}",
                                detail.Id, op.ProductVariantId);
                            allProductsFound = false;
                            break;
                        }
                    }
                    if (!allProductsFound) continue;
                }

                // detail.Customer is non-null here because the district check above would have
                // skipped the order otherwise.
                var customerResponse = await _dordaViaClient.ReadCustomerAsync(
                    new ReadCustomerRequest { CustomerId = detail.Customer.Id }, cancellationToken);

                // Nothing has been written for the customer or the order yet, so this skip leaves
                // behind only the districts created above.
                if (!customerResponse.Success || customerResponse.Data == null)
                {
                    _logger.LogWarning(
                        "Musteri detayi alinamadi. Order DordaViaId: {OrderDordaViaId}, Customer DordaViaId: {CustomerDordaViaId}",
                        detail.Id, detail.Customer.Id);
                    continue;
                }

                // From here on the customer fields come from this second call, not from
                // detail.Customer, which supplied only the customer id and the two district
                // references ensured above.
                var customerDetail = customerResponse.Data;

                // A customer whose source is unknown skips the order before any customer or order
                // is written.
                if (!sourceMap.TryGetValue(customerDetail.Source.Id, out var customerSource))
                {
                    _logger.LogWarning(
                        "Musteri icin kaynak bulunamadi. Customer DordaViaId: {CustomerDordaViaId}, Source DordaViaId: {SourceDordaViaId}",
                        customerDetail.Id, customerDetail.Source.Id);
                    continue;
                }

                // These districts come from the customer record just read, which may name
                // districts other than those on detail.Customer. A district not already in the map
                // is stored as null here, with no creation attempt and no log entry.
                int? customerInvoiceDistrictId = null;
                if (customerDetail.InvoiceDistrict != null &&
                    districtIdMap.TryGetValue(customerDetail.InvoiceDistrict.Id, out var custInvDistId))
                    customerInvoiceDistrictId = custInvDistId;

                int? customerShipmentDistrictId = null;
                if (customerDetail.ShipmentDistrict != null &&
                    districtIdMap.TryGetValue(customerDetail.ShipmentDistrict.Id, out var custShipDistId))
                    customerShipmentDistrictId = custShipDistId;

                int customerId;
                // The set decides between update and insert without a query; it was filled at the
                // start and grows with each new customer in this run.
                if (customerDordaViaIds.Contains(customerDetail.Id))
                {
                    // Fetches the stored row by platform id so that its fields can be overwritten
                    // below.
                    var existingCustomer = await _customerReadRepository.GetSingleAsync(
                       x => x.DordaViaId == customerDetail.Id);
                    // The update leaves ErpCode untouched, so an existing customer keeps its
                    // stored ErpCode. Only a new customer takes ErpCode from the platform.
                    existingCustomer.SourceId = customerSource.Id;
                    existingCustomer.Code = customerDetail.Code;
                    existingCustomer.Company = customerDetail.Company;
                    existingCustomer.FirstName = customerDetail.FirstName;
                    existingCustomer.LastName = customerDetail.LastName;
                    existingCustomer.Email = customerDetail.Email;
                    existingCustomer.MobilePhone = customerDetail.MobilePhone;
                    existingCustomer.Phone = customerDetail.Phone;
                    existingCustomer.IdentityNumber = customerDetail.IdentityNumber;
                    existingCustomer.TaxOffice = customerDetail.TaxOffice;
                    existingCustomer.TaxNumber = customerDetail.TaxNumber;
                    existingCustomer.InvoiceFullName = customerDetail.InvoiceFullName;
                    existingCustomer.InvoiceAddress = customerDetail.InvoiceAddress;
                    existingCustomer.InvoiceDistrictId = customerInvoiceDistrictId;
                    existingCustomer.InvoicePostalCode = customerDetail.InvoicePostalCode;
                    existingCustomer.InvoiceMobilePhone = customerDetail.InvoiceMobilePhone;
                    existingCustomer.InvoicePhone = customerDetail.InvoicePhone;
                    existingCustomer.ShipmentFullName = customerDetail.ShipmentFullName;
                    existingCustomer.ShipmentAddress = customerDetail.ShipmentAddress;
                    existingCustomer.ShipmentDistrictId = customerShipmentDistrictId;
                    existingCustomer.ShipmentPostalCode = customerDetail.ShipmentPostalCode;
                    existingCustomer.ShipmentMobilePhone = customerDetail.ShipmentMobilePhone;
                    existingCustomer.ShipmentPhone = customerDetail.ShipmentPhone;
                    // Each assigned field takes the platform value as sent, so a null or empty
                    // value from the platform replaces the stored one.
                    _customerWriteRepository.Update(existingCustomer);
                    // Every save commits on its own. A customer saved here remains even if the
                    // order is later skipped for a missing source, status or payment type, or if a
                    // later step throws.
                    await _unitOfWork.SaveAsync();
                    // This local id is what the order below stores as CustomerId.
                    customerId = existingCustomer.Id;
                }
                else
                {
                    // A new customer also takes ErpCode, the one field that the update branch
                    // leaves alone.
                    var newCustomer = new Customer
                    {
                        DordaViaId = customerDetail.Id,
                        SourceId = customerSource.Id,
                        Code = customerDetail.Code,
                        Company = customerDetail.Company,
                        FirstName = customerDetail.FirstName,
                        LastName = customerDetail.LastName,
                        Email = customerDetail.Email,
                        MobilePhone = customerDetail.MobilePhone,
                        Phone = customerDetail.Phone,
                        IdentityNumber = customerDetail.IdentityNumber,
                        TaxOffice = customerDetail.TaxOffice,
                        TaxNumber = customerDetail.TaxNumber,
                        InvoiceFullName = customerDetail.InvoiceFullName,
                        InvoiceAddress = customerDetail.InvoiceAddress,
                        InvoiceDistrictId = customerInvoiceDistrictId,
                        InvoicePostalCode = customerDetail.InvoicePostalCode,
                        InvoiceMobilePhone = customerDetail.InvoiceMobilePhone,
                        InvoicePhone = customerDetail.InvoicePhone,
                        ShipmentFullName = customerDetail.ShipmentFullName,
                        ShipmentAddress = customerDetail.ShipmentAddress,
                        ShipmentDistrictId = customerShipmentDistrictId,
                        ShipmentPostalCode = customerDetail.ShipmentPostalCode,
                        ShipmentMobilePhone = customerDetail.ShipmentMobilePhone,
                        ShipmentPhone = customerDetail.ShipmentPhone,
                        ErpCode = customerDetail.ErpCode
                    };
                    await _customerWriteRepository.AddAsync(newCustomer);
                    await _unitOfWork.SaveAsync();
                    // Read after SaveAsync, so the id is the one the stored row received.
                    customerId = newCustomer.Id;
                    // The id is recorded only after the save succeeds, so a failed insert never
                    // leaves a set entry without a row.
                    customerDordaViaIds.Add(customerDetail.Id);
                }

                // These three lookups run after the customer write. When any of them fails, the
                // order is skipped but the customer changes are already saved.
                if (!sourceMap.TryGetValue(detail.Source.Id, out var source))
                {
                    _logger.LogWarning(
                        "Siparis icin kaynak bulunamadi. DordaViaId: {DordaViaId}, Source DordaViaId: {SourceDordaViaId}",
                        detail.Id, detail.Source.Id);
                    continue;
                }

                if (!orderStatusMap.TryGetValue(detail.OrderStatus.Id, out var orderStatus))
                {
                    _logger.LogWarning(
                        "Siparis icin siparis durumu bulunamadi. DordaViaId: {DordaViaId}, OrderStatus DordaViaId: {OrderStatusDordaViaId}",
                        detail.Id, detail.OrderStatus.Id);
                    continue;
                }

                if (!paymentTypeMap.TryGetValue(detail.PaymentType.Id, out var paymentType))
                {
                    _logger.LogWarning(
                        "Siparis icin odeme tipi bulunamadi. DordaViaId: {DordaViaId}, PaymentType DordaViaId: {PaymentTypeDordaViaId}",
                        detail.Id, detail.PaymentType.Id);
                    continue;
                }
                
                // An unknown cargo company is stored as null without a log entry.
                int? cargoCompanyId = null;
                if (detail.CargoCompany != null)
                    cargoCompanyId = cargoCompanyMap.TryGetValue(detail.CargoCompany.Id, out var cargoCompany)
                        ? cargoCompany.Id
                        : null;

                // A missing or unknown cargo fee type is stored as 0, not null, because
                // CargoFeeTypeId is a non-nullable int.
                int cargoFeeTypeId = 0;
                if (detail.CargoFeeType != null)
                    cargoFeeTypeId = cargoFeeTypeMap.TryGetValue(detail.CargoFeeType.Id, out var cargoFeeType)
                        ? cargoFeeType.Id
                        : 0;

                // The order's own districts were ensured before any write, so these ids are null
                // only when creation failed in EnsureDistrictExistsAsync.
                int? invoiceDistrictId = null;
                if (detail.InvoiceDistrict != null &&
                    districtIdMap.TryGetValue(detail.InvoiceDistrict.Id, out var invoiceDistrictDbId))
                    invoiceDistrictId = invoiceDistrictDbId;

                int? shipmentDistrictId = null;
                if (detail.ShipmentDistrict != null &&
                    districtIdMap.TryGetValue(detail.ShipmentDistrict.Id, out var shipmentDistrictDbId))
                    shipmentDistrictId = shipmentDistrictDbId;

            int orderId;
            // Chooses between update and insert the same way as for customers, using the set built
            // at load time.
            if (orderDordaViaIds.Contains(detail.Id))
            {
                // The update never touches IsSync or ErpCode. The sync state set by
                // UpdateSyncStatusAsync therefore survives re-imports, and only a newly inserted
                // order takes both values from the platform.
                var existing = await _orderReadRepository.GetSingleAsync(x => x.DordaViaId == detail.Id);
                // The customer fields on the order are copied from customerDetail, not from the
                // order detail, so every re-import rewrites them with the customer's current data.
                existing.No = detail.No;
                existing.SourceOrderId = detail.SourceOrderId;
                existing.SourceOrderDate = detail.SourceOrderDate;
                existing.SourceId = source.Id;
                existing.OrderStatusId = orderStatus.Id;
                // Also points the order at the customer resolved in this run.
                existing.CustomerId = customerId;
                existing.CustomerCode = customerDetail.Code;
                existing.Company = customerDetail.Company;
                existing.FirstName = customerDetail.FirstName;
                existing.LastName = customerDetail.LastName;
                existing.Email = customerDetail.Email;
                existing.MobilePhone = customerDetail.MobilePhone;
                existing.Phone = customerDetail.Phone;
                existing.TaxOffice = customerDetail.TaxOffice;
                existing.TaxNo = customerDetail.TaxNumber;
                existing.IdentityNumber = customerDetail.IdentityNumber;
                existing.CargoCompanyId = cargoCompanyId;
                existing.CargoFeeTypeId = cargoFeeTypeId;
                // Amounts and totals are copied as sent; nothing here recomputes them or checks
                // them against the lines.
                existing.CargoFee = detail.CargoFee;
                existing.CargoCode = detail.CargoCode;
                existing.InvoiceDate = detail.InvoiceDate;
                existing.ShipmentDate = detail.ShipmentDate;
                existing.InvoiceNumber = detail.InvoiceNumber;
                existing.InvoiceFullName = detail.InvoiceFullName;
                existing.InvoicePostalCode = detail.InvoicePostalCode;
                existing.InvoiceAddress = detail.InvoiceAddress;
                existing.InvoiceDistrictId = invoiceDistrictId;
                existing.InvoiceMobilePhone = detail.InvoiceMobilePhone;
                existing.InvoicePhone = detail.InvoicePhone;
                existing.ShipmentNumber = detail.ShipmentNumber;
                existing.ShipmentFullName = detail.ShipmentFullName;
                existing.ShipmentPostalCode = detail.ShipmentPostalCode;
                existing.ShipmentAddress = detail.ShipmentAddress;
                existing.ShipmentDistrictId = shipmentDistrictId;
                existing.ShipmentMobilePhone = detail.ShipmentMobilePhone;
                existing.ShipmentPhone = detail.ShipmentPhone;
                existing.TotalProductCount = detail.TotalProductCount;
                existing.SubTotalExcludingVat = detail.SubTotalExcludingVat;
                existing.VatAmount = detail.VatAmount;
                existing.TotalDiscountAmount = detail.TotalDiscountAmount;
                existing.NetTotal = detail.NetTotal;
                existing.GrossTotal = detail.GrossTotal;
                existing.PaymentTypeId = paymentType.Id;
                existing.Note = detail.Note;
                // The order row is saved before any line is handled, so a failure among the lines
                // leaves the order stored.
                _orderWriteRepository.Update(existing);
                await _unitOfWork.SaveAsync();
                orderId = existing.Id;
            }
            else
            {
                // Sets the same fields as the update branch, plus DordaViaId, IsSync and ErpCode.
                var newOrder = new Order
                {
                    DordaViaId = detail.Id,
                    No = detail.No,
                    SourceOrderId = detail.SourceOrderId,
                    SourceOrderDate = detail.SourceOrderDate,
                    SourceId = source.Id,
                    OrderStatusId = orderStatus.Id,
                    CustomerId = customerId,
                    CustomerCode = customerDetail.Code,
                    Company = customerDetail.Company,
                    FirstName = customerDetail.FirstName,
                    LastName = customerDetail.LastName,
                    Email = customerDetail.Email,
                    MobilePhone = customerDetail.MobilePhone,
                    Phone = customerDetail.Phone,
                    TaxOffice = customerDetail.TaxOffice,
                    TaxNo = customerDetail.TaxNumber,
                    IdentityNumber = customerDetail.IdentityNumber,
                    CargoCompanyId = cargoCompanyId,
                    CargoFeeTypeId = cargoFeeTypeId,
                    CargoFee = detail.CargoFee,
                    CargoCode = detail.CargoCode,
                    InvoiceDate = detail.InvoiceDate,
                    ShipmentDate = detail.ShipmentDate,
                    InvoiceNumber = detail.InvoiceNumber,
                    InvoiceFullName = detail.InvoiceFullName,
                    InvoicePostalCode = detail.InvoicePostalCode,
                    InvoiceAddress = detail.InvoiceAddress,
                    InvoiceDistrictId = invoiceDistrictId,
                    InvoiceMobilePhone = detail.InvoiceMobilePhone,
                    InvoicePhone = detail.InvoicePhone,
                    ShipmentNumber = detail.ShipmentNumber,
                    ShipmentFullName = detail.ShipmentFullName,
                    ShipmentPostalCode = detail.ShipmentPostalCode,
                    ShipmentAddress = detail.ShipmentAddress,
                    ShipmentDistrictId = shipmentDistrictId,
                    ShipmentMobilePhone = detail.ShipmentMobilePhone,
                    ShipmentPhone = detail.ShipmentPhone,
                    TotalProductCount = detail.TotalProductCount,
                    SubTotalExcludingVat = detail.SubTotalExcludingVat,
                    VatAmount = detail.VatAmount,
                    TotalDiscountAmount = detail.TotalDiscountAmount,
                    NetTotal = detail.NetTotal,
                    GrossTotal = detail.GrossTotal,
                    PaymentTypeId = paymentType.Id,
                    IsSync = detail.IsSync,
                    ErpCode = detail.ErpCode,
                    Note = detail.Note
                };
                await _orderWriteRepository.AddAsync(newOrder);
                await _unitOfWork.SaveAsync();
                // New lines below use this id as their OrderId.
                orderId = newOrder.Id;
                // The DordaViaId is recorded after the save so a later item with the same id in
                // this run is updated instead of inserted.
                orderDordaViaIds.Add(detail.Id);
            }

                // Lines are written only after the order row exists, because each new line needs
                // orderId.
                if (detail.OrderProducts != null && detail.OrderProducts.Count > 0)
                {
                    foreach (var op in detail.OrderProducts)
                    {
                        // The variant map gives the local id that a new line stores as
                        // ProductVariantId.
                        if (!productVariantIdMap.TryGetValue(op.ProductVariantId, out var productVariantId))
                        {
                            _logger.LogWarning(
                                "Siparis urunu icin urun varyanti bulunamadi. Order DordaViaId: {OrderDordaViaId}, ProductVariant DordaViaId: {ProductVariantDordaViaId}",
                                detail.Id, op.ProductVariantId);
                            continue;
                        }

                        // A line with an unknown currency is skipped but the order itself is still
                        // counted below. orderProductCount only counts lines that were saved or
                        // updated.
                        if (!currencyTypeMap.TryGetValue(op.CurrencyTypeId, out var currencyType))
                        {
                            _logger.LogWarning(
                                "Siparis urunu icin para birimi bulunamadi. Order DordaViaId: {OrderDordaViaId}, CurrencyType DordaViaId: {CurrencyTypeDordaViaId}",
                                detail.Id, op.CurrencyTypeId);
                            continue;
                        }
                        
                        // A TaxId of 0, a negative TaxId, or an unknown tax all give a rate of 0.
                        decimal taxRate = 0;
                        // Example: TaxId 7 with a tax row of DordaViaId 7 and Rate 18 stores 18 on
                        // the line, while TaxId 7 with no such row stores 0.
                        if (op.TaxId > 0 && taxMap.TryGetValue(op.TaxId, out var tax))
                            taxRate = tax.Rate;

                        // An existing line keeps its original OrderId and ProductVariantId. Only
                        // the price, quantity, totals, naming fields and currency are refreshed.
                        if (orderProductDordaViaIds.Contains(op.Id))
                        {
                            var existingProduct = await _orderProductReadRepository.GetSingleAsync(x => x.DordaViaId == op.Id);
                            existingProduct.ProductName = op.ProductName;
                            existingProduct.Model = op.Model;
                            existingProduct.StockCode = op.StockCode;
                            existingProduct.Barcode = op.Barcode;
                            existingProduct.TaxRate = taxRate;
                            // SalePrice takes the platform's Price field; the line amounts are
                            // copied without recomputation.
                            existingProduct.SalePrice = op.Price;
                            existingProduct.Quantity = op.Quantity;
                            existingProduct.SubTotalExcludingVat = op.SubTotalExcludingVat;
                            existingProduct.VatAmount = op.VatAmount;
                            existingProduct.TotalDiscountAmount = op.TotalDiscountAmount;
                            existingProduct.NetTotal = op.NetTotal;
                            existingProduct.CurrencyTypeId = currencyType.Id;
                            _orderProductWriteRepository.Update(existingProduct);
                            // Each line is saved on its own, so lines already processed stay
                            // stored if a later line throws.
                            await _unitOfWork.SaveAsync();
                        }
                        else
                        {
                            // A new line links to the local order id and the local variant id
                            // found above.
                            var newProduct = new OrderProduct
                            {
                                DordaViaId = op.Id,
                                OrderId = orderId,
                                ProductVariantId = productVariantId,
                                ProductName = op.ProductName,
                                Model = op.Model,
                                StockCode = op.StockCode,
                                Barcode = op.Barcode,
                                TaxRate = taxRate,
                                SalePrice = op.Price,
                                Quantity = op.Quantity,
                                SubTotalExcludingVat = op.SubTotalExcludingVat,
                                VatAmount = op.VatAmount,
                                TotalDiscountAmount = op.TotalDiscountAmount,
                                NetTotal = op.NetTotal,
                                CurrencyTypeId = currencyType.Id
                            };
                            await _orderProductWriteRepository.AddAsync(newProduct);
                            await _unitOfWork.SaveAsync();
                            // Recorded after the save, as for customers and orders, so a line id
                            // seen twice in this run is updated the second time.
                            orderProductDordaViaIds.Add(op.Id);
                        }

                        // Reached only after a save, so skipped lines never count. Example: an
                        // order with 3 lines, one of them with an unknown currency, adds 2 here.
                        orderProductCount++;
                    }
                }

                // This counts orders that reached the order write, including orders whose lines
                // were partly skipped.
                orderCount++;
            }

            // Skipped orders appear only through their warnings, and some skips write no warning
            // at all, so these counts can be lower than the list length with no matching log
            // entries.
            _logger.LogInformation("Siparis senkronizasyonu tamamlandi. Siparis: {OrderCount}, Siparis Urunu: {OrderProductCount}",
                orderCount, orderProductCount);
        }
        catch (Exception ex)
        {
            // The exception ends the run at the item where it occurred; customers, orders and
            // lines saved earlier remain, and later items in the list are not imported until the
            // next call.
            _logger.LogError(ex, "Siparis senkronizasyonunda hata olustu");
        }
    }

    /// <summary>
    /// Loads every order not yet sent to the accounting system, with the full address chain down to
    /// country for both the order and the customer. Tracking is on so the caller may change the
    /// returned entities.
    /// </summary>
    public async Task<List<Order>> GetUnsyncedOrdersAsync(CancellationToken cancellationToken = default)
    {
        // Only IsSync filters the rows, so every order with IsSync false appears until
        // UpdateSyncStatusAsync marks it. Customer is included three times because each
        // ThenInclude chain has to start again from the order.
        return await _orderReadRepository.GetWhere(
            x => !x.IsSync,
            true,
            q => q
                .Include(o => o.OrderProducts)
                .Include(o => o.Source)
                .Include(o => o.OrderStatus)
                .Include(o => o.PaymentType)
                .Include(o => o.CargoCompany)
                .Include(o => o.CargoFeeType)
                .Include(o => o.InvoiceDistrict).ThenInclude(d => d.City).ThenInclude(c => c.Country)
                .Include(o => o.ShipmentDistrict).ThenInclude(d => d.City).ThenInclude(c => c.Country)
                .Include(o => o.Customer).ThenInclude(c => c.Source)
                .Include(o => o.Customer).ThenInclude(c => c.InvoiceDistrict).ThenInclude(d => d.City).ThenInclude(c => c.Country)
                .Include(o => o.Customer).ThenInclude(c => c.ShipmentDistrict).ThenInclude(d => d.City).ThenInclude(c => c.Country)
        ).ToListAsync(cancellationToken);
    }

    /// <summary>
    /// An unknown id returns without error or log entry. A second call overwrites the stored
    /// ErpCode.
    /// </summary>
    public async Task UpdateSyncStatusAsync(int orderId, string erpCode, CancellationToken cancellationToken = default)
    {
        // Looked up by local id, such as the Id on an entity returned by GetUnsyncedOrdersAsync.
        var order = await _orderReadRepository.GetByIdAsync(orderId);
        if (order == null) return;
        // Setting this removes the order from GetUnsyncedOrdersAsync results, and ImportAsync
        // never resets it because its update branch does not touch IsSync.
        order.IsSync = true;
        // erpCode is stored as given; a value such as "NAN" marks the order synced but still keeps
        // it out of GetOrdersPendingInvoiceSyncAsync.
        order.ErpCode = erpCode;
        _orderWriteRepository.Update(order);
        await _unitOfWork.SaveAsync();
    }

    /// <summary>
    /// Only the customer code is trimmed in the result; the order code is returned as stored.
    /// Example: an order ErpCode of " nan " is excluded, while order "A1 " with customer " C9 "
    /// gives OrderErpCode "A1 " and CustomerErpCode "C9". IsSync is not tested, so any order with
    /// usable codes on both sides qualifies, whether or not UpdateSyncStatusAsync set its code.
    /// </summary>
    public async Task<List<OrderInvoiceSyncCandidate>> GetOrdersPendingInvoiceSyncAsync(
        CancellationToken cancellationToken = default)
    {
        // An ErpCode of "NAN", ignoring case and surrounding spaces, counts as having no
        // accounting code. Such orders, and orders whose customer has no non-blank ErpCode, are
        // never offered for invoice sync.
        return await _orderReadRepository.GetWhere(
            o => !o.IsInvoiceSent
                 && o.ErpCode != null
                 && o.ErpCode.Trim().ToUpper() != "NAN"
                 && o.Customer != null
                 && o.Customer.ErpCode != null
                 && !string.IsNullOrWhiteSpace(o.Customer.ErpCode),
            false,
            q => q.Include(o => o.Customer)
        ).Select(o => new OrderInvoiceSyncCandidate
        {
            OrderId = o.Id,
            DordaViaId = o.DordaViaId,
            OrderErpCode = o.ErpCode!,
            CustomerErpCode = o.Customer!.ErpCode!.Trim()
        }).ToListAsync(cancellationToken);
    }

    /// <summary>
    /// An unknown id is ignored. Calling this again on an order already marked has no further
    /// effect.
    /// </summary>
    public async Task MarkInvoiceSentAsync(int orderId, CancellationToken cancellationToken = default)
    {
        // Looked up by local id, the OrderId carried in the candidates from
        // GetOrdersPendingInvoiceSyncAsync.
        var order = await _orderReadRepository.GetByIdAsync(orderId);
        if (order == null) return;
        // Once set, the order leaves GetOrdersPendingInvoiceSyncAsync results, and the ImportAsync
        // update never touches IsInvoiceSent, so a re-import does not bring it back.
        order.IsInvoiceSent = true;
        _orderWriteRepository.Update(order);
        await _unitOfWork.SaveAsync();
    }

    /// <summary>
    /// Any failure, including a lookup failure, is logged and returned as null, so callers must
    /// check for null.
    /// </summary>
    public async Task<Order> GetById(int id, CancellationToken cancellationToken = default)
    {
        try
        {
            // Any exception from this lookup is logged below and turned into null, so the caller
            // sees no difference between kinds of failure.
            return await _orderReadRepository.GetSingleAsync(x => x.Id == id);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Id degeri ile siparis bulunamadi.");
            return null;
        }

    }

    /// <summary>
    /// Same contract as GetById, but the lookup key is the platform id.
    /// </summary>
    public async Task<Order> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default)
    {
        try
        {
            return await _orderReadRepository.GetSingleAsync(x => x.DordaViaId == dordaViaId);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "DordaVia degeri ile siparis bulunamadi.");
            return null;
        }
    }

    /// <summary>
    /// Creates a missing district together with its city and country, in the order country, city,
    /// district, so that each parent exists before its child. Every failure is logged and
    /// swallowed, and the map then stays without the id.
    /// </summary>
    private async Task EnsureDistrictExistsAsync(int districtDordaViaId, Dictionary<int, int> districtIdMap,
        CancellationToken cancellationToken)
    {
        // The try covers the whole chain, so an exception while creating the country or the city
        // also stops the district creation and leaves the map unchanged.
        try
        {
  
            // Ids already in the map cost no request. Ids whose creation failed are requested
            // again each time they appear.
            if (districtIdMap.ContainsKey(districtDordaViaId))
                return;
            
            // Asks the platform for the district record; a failure returns before any row is
            // written.
            var districtResponse = await _dordaViaClient.ReadDistrictAsync(districtDordaViaId, cancellationToken);
            if (!districtResponse.Success || districtResponse.Data == null)
            {
                _logger.LogWarning("EnsureDistrictExistsAsync: District API'den alinamadi. DordaViaId: {Id}", districtDordaViaId);
                return;
            }
            var districtData = districtResponse.Data;

            // A null CityId is treated the same as 0: the district is not created.
            var cityDordaViaId = districtData.CityId ?? 0;
            if (cityDordaViaId == 0)
            {
                _logger.LogWarning("EnsureDistrictExistsAsync: District icin CityId bos. DistrictDordaViaId: {Id}", districtDordaViaId);
                return;
            }

            // When the city already exists, its country is not checked or created again.
            var existingCity = await _cityService.GetByDordaViaId(cityDordaViaId, cancellationToken);
            if (existingCity == null)
            {
                // Reached only when the city is missing locally; the district's CityId names the
                // city to fetch.
                var cityResponse = await _dordaViaClient.ReadCityAsync(cityDordaViaId, cancellationToken);
                if (!cityResponse.Success || cityResponse.Data == null)
                {
                    _logger.LogWarning("EnsureDistrictExistsAsync: City API'den alinamadi. DordaViaId: {Id}", cityDordaViaId);
                    return;
                }
                var cityData = cityResponse.Data;

                // As with the city, a null CountryId counts as 0 and stops before anything is
                // created.
                var countryDordaViaId = cityData.CountryId ?? 0;
                if (countryDordaViaId == 0)
                {
                    _logger.LogWarning("EnsureDistrictExistsAsync: City icin CountryId bos. CityDordaViaId: {Id}", cityDordaViaId);
                    return;
                }

                var existingCountry = await _countryService.GetByDordaViaId(countryDordaViaId, cancellationToken);
                if (existingCountry == null)
                {
                    // Example: district 501 in city 34 of country 90, none of them stored: three
                    // platform reads follow, then country 90, city 34 and district 501 are created
                    // in that order.
                    var countryResponse = await _dordaViaClient.ReadCountryAsync(countryDordaViaId, cancellationToken);
                    if (!countryResponse.Success || countryResponse.Data == null)
                    {
                        _logger.LogWarning("EnsureDistrictExistsAsync: Country API'den alinamadi. DordaViaId: {Id}", countryDordaViaId);
                        return;
                    }
                    var countryData = countryResponse.Data;

                    // The created country is not read back; the city below reaches it through
                    // countryDordaViaId.
                    await _countryService.CreateAsync(countryData.Id, countryData.Name, countryData.Iso2, cancellationToken);
                }

                // The city is linked by the country's platform id, not its local id.
                await _cityService.CreateAsync(cityData.Id, cityData.Name, countryDordaViaId, cancellationToken);
            }

            // The district is linked to its city by platform id, as the city is to its country.
            // When the city already existed, this is the only write made.
            var district = await _districtService.CreateAsync(districtData.Id, districtData.Name, cityDordaViaId, cancellationToken);
            // CreateAsync may return null. In that case the map is not updated, and later lookups
            // for this district keep failing within the current run.
            if (district != null)
                districtIdMap[districtDordaViaId] = district.Id;
        }
        catch (Exception ex)
        {
            // Errors are logged and not rethrown, so ImportAsync carries on with the order and
            // writes a null district id wherever the map lacks the entry.
            _logger.LogError(ex, "EnsureDistrictExistsAsync hatasi. DistrictDordaViaId: {Id}", districtDordaViaId);
        }
    }
}
