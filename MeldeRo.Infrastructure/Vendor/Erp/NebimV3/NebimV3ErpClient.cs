/*
 * Connects the platform to a Nebim V3 ERP over HTTP. Each sync method first reads the Nebim V3
 * settings through the DordaVia client and stops unless that read succeeds and the settings' flags
 * allow the sync. It then opens an ERP session through ConnectAsync, whose session id is embedded
 * in every later endpoint path on the shared HttpClient. Product and location pulls run stored
 * procedures and hand the returned rows to the product, image and location services. Order pushing
 * walks unsynced local orders, finds or creates the ERP customer, skips orders the ERP already
 * has, and otherwise posts them, writing the resulting ERP order code both locally and to
 * DordaVia.
 */
using Microsoft.Extensions.Logging;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Abstractions.Vendor.Erp;
using MeldeRo.Application.Abstractions.Vendor.DordaVia;
using MeldeRo.Application.DTOs.Customer.UpdateCustomerErpCode.Request;
using MeldeRo.Application.DTOs.Erp;
using MeldeRo.Application.DTOs.NebimV3.Connect.Response;
using MeldeRo.Application.DTOs.NebimV3.ReadNebimV3.Request;
using MeldeRo.Application.DTOs.NebimV3.ReadNebimV3.Response;
using MeldeRo.Application.DTOs.Order.UpdateOrderErpCode.Request;
using MeldeRo.Application.Helpers;
using MeldeRo.Domain.Entities;
using MeldeRo.Domain.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;

namespace MeldeRo.Infrastructure.Vendor.Erp.NebimV3
{
    /// <summary>
    /// Holds no per-call state of its own; the only thing shared between calls is the HttpClient,
    /// whose base address ConnectAsync sets once, while each sync method gets its session id fresh
    /// and passes it along only inside endpoint strings.
    /// </summary>
    public class NebimV3ErpClient : IErpClient
    {
        private readonly ILogger<NebimV3ErpClient> _logger;
        private readonly HttpClient _httpClient;
        /// <summary>
        /// Source of the Nebim V3 settings (URL, flags, office, store and payment codes) and target
        /// for the customer and order ERP codes written back after a sync.
        /// </summary>
        private readonly IDordaViaClient _dordaviaClient;
        private readonly IRestApiHelper _restApiHelper;
        private readonly IProductService _productService;
        private readonly IProductImageService _productImageService;
        private readonly ILocationService _locationService;
        private readonly IOrderService _orderService;
        private readonly ICustomerService _customerService;

        public string Name => "Nebim V3";
        public NebimV3ErpClient(
            ILogger<NebimV3ErpClient> logger,
            HttpClient httpClient,
            IDordaViaClient dordaviaClient,
            IRestApiHelper restApiHelper,
            IProductService productService,
            IProductImageService productImageService,
            ILocationService locationService,
            IOrderService orderService,
            ICustomerService customerService)
        {
            _logger = logger;
            _httpClient = httpClient;
            _dordaviaClient = dordaviaClient;
            _restApiHelper = restApiHelper;
            _productService = productService;
            _productImageService = productImageService;
            _locationService = locationService;
            _orderService = orderService;
            _customerService = customerService;
        }

        /// <summary>
        /// Reads the settings anew on every call and, when they arrive, requests a session from the
        /// Connect endpoint. It returns null if the settings read fails or the response carries no
        /// data. It does not look at the Status flag itself, so each caller checks Status before
        /// calling it.
        /// </summary>
        public async Task<string?> ConnectAsync(CancellationToken cancellationToken = default)
        {
            var readNebimV3 = await _dordaviaClient.ReadNebimV3Async(new ReadNebimV3Request(), cancellationToken);

            if (readNebimV3.Success && readNebimV3.Data is not null)
            {
                _logger.LogInformation("Nebim V3 config basariyla alindi");

                // HttpClient rejects a BaseAddress change once it has sent a request, so the
                // configured URL is applied only while none is set; after that, a changed URL in
                // the settings has no effect on this client instance.
                if (_httpClient.BaseAddress == null)
                {
                    _httpClient.BaseAddress = new Uri(readNebimV3.Data.Url);
                }

                var response = await _restApiHelper.GetAsync<ConnectResponse>(_httpClient, new RestApiRequest
                {
                    Endpoint = "/IntegratorService/Connect"
                }, cancellationToken);

                // A failed call with no Data yields null here, and each of the three callers
                // treats a null or empty id as "cannot connect" and returns without doing
                // anything.
                return response.Data?.SessionId;
            }
            else
            {
                _logger.LogWarning("Nebim V3 config alinamadi");
            }

            return null;
        }

        /// <summary>
        /// Pulls the product list from the ERP and saves it, then processes the product images
        /// using the same list.
        /// </summary>
        public async Task PullProductsAsync(CancellationToken cancellationToken = default)
        {
            var readNebimV3 = await _dordaviaClient.ReadNebimV3Async(new ReadNebimV3Request(), cancellationToken);

            if (readNebimV3.Success && readNebimV3.Data is not null)
            {
                _logger.LogInformation("Nebim V3 config basariyla alindi");

                // Returns silently unless both Status and ProductSync are set in the settings.
                if (!readNebimV3.Data.Status || !readNebimV3.Data.ProductSync) return;

                // ConnectAsync reads the settings a second time; only its session id is used here.
                var sessionId = await ConnectAsync(cancellationToken);

                if (string.IsNullOrEmpty(sessionId)) return;

                // The session id goes into the path, e.g. a session "abc" gives
                // "/(S(abc))/IntegratorService/RunProc"; the body names the stored procedure to
                // run.
                var products = await _restApiHelper.PostAsync<List<ErpProduct>>(_httpClient, new RestApiRequest
                {
                    Endpoint = $"/(S({sessionId}))/IntegratorService/RunProc",
                    Body = new { ModelType = 33, ProcName = "sp_DordaViaProducts" }
                }, cancellationToken);

                if (products.IsSuccess && products.Data is not null)
                {

                    // Products are created before images are processed, both tagged with the
                    // NebimV3 source as an int, so the image step runs against products this pull
                    // has just stored.
                    await _productService.CreateAsync(products.Data, (int)SourceEnum.NebimV3, cancellationToken);

                    await _productImageService.ProcessImagesAsync(products.Data, readNebimV3.Data.ImageProcessMode, (int)SourceEnum.NebimV3, cancellationToken);
                }
            }
        }

        public async Task<ErpCustomerResponse> CreateCustomerAsync(ErpCustomer customer, CancellationToken cancellationToken = default)
        {
            return new ErpCustomerResponse();
        }

        /// <summary>
        /// Pushes local unsynced orders to the ERP, gated on Status and OrderSync. Each order runs
        /// through these steps: customer lookup, customer creation if needed, a duplicate-order
        /// check, then the order post. Each outcome is written back locally and to DordaVia.
        /// </summary>
        public async Task CreateOrderAsync(CancellationToken cancellationToken = default)
        {
            var readNebimV3 = await _dordaviaClient.ReadNebimV3Async(new ReadNebimV3Request(), cancellationToken);

            if (readNebimV3.Success && readNebimV3.Data is not null)
            {
                _logger.LogInformation("Nebim V3 config basariyla alindi");

                if (!readNebimV3.Data.Status || !readNebimV3.Data.OrderSync) return;

                var sessionId = await ConnectAsync(cancellationToken);
                if (string.IsNullOrEmpty(sessionId))
                    return;

                // An empty list is logged and ends the run before any per-order ERP calls are
                // made.
                var orders = await _orderService.GetUnsyncedOrdersAsync(cancellationToken);
                if (orders.Count == 0)
                {
                    _logger.LogInformation("Senkronize edilecek siparis bulunamadi");
                    return;
                }

                var nebimConfig = readNebimV3.Data;
                // Payment settings may be null; every use below goes through null-conditional
                // access with fallbacks.
                var paymentSettings = nebimConfig.NebimV3PaymentSettings;

                foreach (var order in orders)
                {
                    // Each order has its own try/catch, so an exception in one order is logged
                    // with its id and the loop moves on to the next order.
                    try
                    {
                        // Orders with no shipment district are skipped without a log entry and
                        // without any sync status update.
                        if (order.ShipmentDistrict == null)
                        {
                            continue;
                        }

                        // Stays empty until a lookup or creation yields a code; the creation
                        // branch below runs only while it is empty.
                        string customerErpCode = string.Empty;

                        // Asks the ERP for existing customers by the order customer's email
                        // through a stored procedure.
                        var checkCustomer = await _restApiHelper.PostAsync<List<ErpCustomerResponse>>(
                            _httpClient,
                            new RestApiRequest
                            {
                                Endpoint = $"/(S({sessionId}))/IntegratorService/RunProc",
                                Body = new
                                {
                                    ModelType = 33,
                                    ProcName = "sp_DordaViaCheckCustomer",
                                    Parameters = new List<NebimV3RunProcItem>
                                    {
                                        new()
                                        {
                                            Name = "Email",
                                            Value = order.Customer.Email
                                        }
                                    }
                                }
                            },
                            cancellationToken);

                        if (checkCustomer.IsSuccess && checkCustomer.Data is not null && checkCustomer.Data.Count > 0)
                        {
                            // When several customers match, the first row wins. On this path the
                            // code is sent only to DordaVia and the local customer record is not
                            // updated. An empty CurrAccCode here still leads into the creation
                            // branch below.
                            customerErpCode = checkCustomer.Data[0].CurrAccCode;

                            await _dordaviaClient.UpdateCustomerErpCodeAsync(new UpdateCustomerErpCodeRequest
                            {
                                Id = order.Customer.DordaViaId,
                                ErpCode = customerErpCode
                            }, cancellationToken);
                        }
                        
                        // No usable ERP customer was found, so one is built from the order's
                        // customer and shipment address and posted.
                        if(string.IsNullOrEmpty(customerErpCode))
                        {
                            var erpCustomer = new ErpCustomer
                            {
                                ModelType = 3,
                                FirstName = order.Customer.FirstName,
                                LastName = order.Customer.LastName,
                                OfficeCode = nebimConfig.OfficeCode,
                                PostalAddresses = new List<ErpCustomerPostalAddress>
                                {
                                    new()
                                    {
                                        AddressTypeCode = "1",
                                        CountryCode = order.ShipmentDistrict is null ? string.Empty : order.ShipmentDistrict.City.Country.ErpCode,
                                        StateCode = order.ShipmentDistrict is null ? string.Empty : order.ShipmentDistrict.City.StateCode,
                                        CityCode = order.ShipmentDistrict is null ? string.Empty : order.ShipmentDistrict.City.ErpCode,
                                        DistrictCode = order.ShipmentDistrict is null ? string.Empty : order.ShipmentDistrict.ErpCode,
                                        Address = order.ShipmentAddress
                                    }
                                },
                                Communications = new List<ErpCustomerCommunication>
                                {
                                    new()
                                    {
                                        // Two communication entries are sent: the mobile phone
                                        // under type 7 and the email under type 3. A fixed digit
                                        // string is sent when MobilePhone is null.
                                        CommunicationTypeCode = 7,
                                        CommAddress = order.Customer.MobilePhone ?? "00000000000"
                                    },
                                    new()
                                    {
                                        CommunicationTypeCode = 3,
                                        CommAddress = order.Customer.Email
                                    }
                                }
                            };

                            // The customer is posted to the generic POST endpoint under the same
                            // session.
                            var customerResponse = await _restApiHelper.PostAsync<ErpCustomerResponse>(_httpClient, new RestApiRequest
                            {
                                Endpoint = $"/(S({sessionId}))/IntegratorService/POST",
                                Body = erpCustomer
                            }, cancellationToken);

                            if (customerResponse.IsSuccess && customerResponse.Data is not null)
                            {
                                // The new customer code is stored locally and on DordaVia, then
                                // reused below as the order's CustomerCode.
                                await _customerService.UpdateSyncStatusAsync(order.Customer.Id, customerResponse.Data.CurrAccCode, cancellationToken);

                                await _dordaviaClient.UpdateCustomerErpCodeAsync(new UpdateCustomerErpCodeRequest
                                {
                                    Id = order.Customer.DordaViaId,
                                    ErpCode = customerResponse.Data.CurrAccCode
                                }, cancellationToken);

                                customerErpCode = customerResponse.Data.CurrAccCode;

                                _logger.LogInformation("müşteri ERP'ye gonderildi. müşteri Id: {OrderId}, ErpCode: {ErpCode}", order.Customer.Id, customerResponse.Data.CurrAccCode);
                            }
                            else
                            {
                                _logger.LogWarning("müşteri ERP'ye gonderilemedi. müşteri: {OrderId}", order.Customer.Id);
                                // Without a customer code the order is not posted; it gets no sync
                                // status update in this run.
                                continue;
                            }
                        }

                        // Looks up the order in the ERP by document number (the local order No) so
                        // an order already there is not posted again.
                        var checkOrder = await _restApiHelper.PostAsync<List<ErpOrderResponse>>(
                           _httpClient,
                           new RestApiRequest
                           {
                               Endpoint = $"/(S({sessionId}))/IntegratorService/RunProc",
                               Body = new
                               {
                                   ModelType = 33,
                                   ProcName = "sp_DordaViaCheckOrder",
                                   Parameters = new List<NebimV3RunProcItem>
                                   {
                                        new()
                                        {
                                            Name = "DocumentNumber",
                                            Value = order.No
                                        }
                                   }
                               }
                           },
                           cancellationToken);

                        if (checkOrder.IsSuccess && checkOrder.Data is not null)
                        {
                            bool isUpdated = false;

                            // Every returned row with a non-empty OrderNumber triggers both the
                            // local and the DordaVia update, so several such rows mean several
                            // rounds of writes for the same order.
                            foreach (var item in checkOrder.Data)
                            {
                                if (!string.IsNullOrEmpty(item.OrderNumber))
                                {
                                    isUpdated = true;

                                    await _orderService.UpdateSyncStatusAsync(order.Id, item.OrderNumber, cancellationToken);
                                    await _dordaviaClient.UpdateOrderErpCodeAsync(new UpdateOrderErpCodeRequest
                                    {
                                        Id = order.DordaViaId,
                                        ErpCode = item.OrderNumber
                                    }, cancellationToken);
                                }
                            }

                            // Only a row with a real order number ends this order's processing. A
                            // failed check, or rows with empty numbers, lead on to posting.
                            if (isUpdated)
                                continue;
                        }

                        // One ERP line per order product. The unit price is the line's net total
                        // divided by its quantity, e.g. NetTotal 300 with Quantity 3 gives PriceVI
                        // 100.
                        var orderLines = order.OrderProducts
                            .Select(op => new ErpOrderLine
                            {
                                UsedBarcode = op.Barcode,
                                Qty1 = op.Quantity,
                                PriceVI = op.NetTotal / op.Quantity
                            })
                            .ToList();

                        // A null or zero cargo fee adds nothing. Any other value, e.g. 25, adds
                        // one extra line with the fixed barcode, quantity 1 and price 25.
                        if (order.CargoFee != null && order.CargoFee != 0)
                        {
                            orderLines.Add(new ErpOrderLine
                            {
                                UsedBarcode = "202400002113",
                                Qty1 = 1,
                                PriceVI = order.CargoFee.Value
                            });
                        }

                        // Picks the first payment setting whose Source id equals the order
                        // source's DordaVia id. With no match, the payment fields below fall back
                        // to empty strings and InstallmentCount falls back to 1.
                        var paymentSetting = paymentSettings?.FirstOrDefault(ps => ps.Source?.Id == order.Source?.DordaViaId);
                        var erpOrder = new ErpOrder
                        {
                            ModelType = 6,
                            CustomerCode = customerErpCode,
                            OfficeCode = nebimConfig.OfficeCode,
                            StoreCode = nebimConfig.StoreCode,
                            StoreWarehouseCode = nebimConfig.StoreWarehouseCode,
                            DeliveryCompanyCode = nebimConfig.DeliveryCompanyCode,
                            PosTerminalID = nebimConfig.PosTerminalID,
                            OrderDate = order.SourceOrderDate.ToString("yyyy-MM-dd"),
                            IsCompleted = true,
                            IsSalesViaInternet = true,
                            DocumentNumber = order.No,
                            Description = order.Note,
                            ShipmentMethodCode = nebimConfig.ShipmentMethodCode,
                            Lines = orderLines,
                            OrdersViaInternetInfo = new ErpOrderViaInternetInfo
                            {
                                SalesURL = paymentSetting?.SalesUrl ?? string.Empty,
                                PaymentTypeCode = paymentSetting?.PaymentTypeCode.ToString() ?? string.Empty,
                                PaymentTypeDescription = paymentSetting?.PaymentTypeDescription ?? string.Empty,
                                PaymentDate = order.SourceOrderDate.ToString("yyyy-MM-dd"),
                                SendDate = order.SourceOrderDate.ToString("yyyy-MM-dd")
                            },
                           Payments = new List<ErpOrderPayment>
                            {
                                new()
                                {
                                    // A single payment row carries the whole order NetTotal.
                                    PaymentType = paymentSetting?.PaymentType ?? string.Empty,
                                    CreditCardTypeCode = paymentSetting?.CreditCardTypeCode ?? string.Empty,
                                    InstallmentCount = paymentSetting?.InstallmentCount ?? 1,
                                    CurrencyCode = paymentSetting?.CurrencyCode ?? string.Empty,
                                    Amount = order.NetTotal
                                }
                            }
                        }; 
                        
                        // The order is posted to the same generic POST endpoint used for
                        // customers.
                        var response = await _restApiHelper.PostAsync<ErpOrderResponse>(_httpClient, new RestApiRequest
                        {
                            Endpoint = $"/(S({sessionId}))/IntegratorService/POST",
                            Body = erpOrder
                        }, cancellationToken);

                        if (response.IsSuccess && response.Data is not null)
                        {
                            // The returned ERP order number becomes the order's sync marker
                            // locally and on DordaVia.
                            await _orderService.UpdateSyncStatusAsync(order.Id, response.Data.OrderNumber, cancellationToken);

                            await _dordaviaClient.UpdateOrderErpCodeAsync(new UpdateOrderErpCodeRequest
                            {
                                Id = order.DordaViaId,
                                ErpCode = response.Data.OrderNumber
                            }, cancellationToken);

                            _logger.LogInformation("Siparis ERP'ye gonderildi. OrderId: {OrderId}, ErpCode: {ErpCode}", order.Id, response.Data.OrderNumber);
                        }
                        else
                        {
                            // On failure only a warning is logged; no status is written, so the
                            // order is not marked synced.
                            _logger.LogWarning("Siparis ERP'ye gonderilemedi. OrderId: {OrderId}", order.Id);
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "Siparis ERP'ye gonderilirken hata olustu. OrderId: {OrderId}", order.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Pulls locations through a stored procedure and passes the whole returned list to the
        /// location service. This method is gated on Status and on the OrderSync flag.
        /// </summary>
        public async Task PullLocationsAsync(CancellationToken cancellationToken = default)
        {
            var readNebimV3 = await _dordaviaClient.ReadNebimV3Async(new ReadNebimV3Request(), cancellationToken);

            if (readNebimV3.Success && readNebimV3.Data is not null)
            {
                _logger.LogInformation("Nebim V3 config basariyla alindi");

                if (!readNebimV3.Data.Status || !readNebimV3.Data.OrderSync) return;

                var sessionId = await ConnectAsync(cancellationToken);

                if (string.IsNullOrEmpty(sessionId)) return;

                var locations = await _restApiHelper.PostAsync<List<ErpLocation>>(_httpClient, new RestApiRequest
                {
                    Endpoint = $"/(S({sessionId}))/IntegratorService/RunProc",
                    Body = new { ModelType = 33, ProcName = "sp_DordaViaLocations" }
                }, cancellationToken);

                if (locations.IsSuccess && locations.Data is not null)
                {
                    await _locationService.SyncLocationsAsync(locations.Data, cancellationToken);
                }
            }
        }

        public Task PullInvoicesAsync(CancellationToken cancellationToken = default)
        {
            return Task.CompletedTask;
        }
    }
}
