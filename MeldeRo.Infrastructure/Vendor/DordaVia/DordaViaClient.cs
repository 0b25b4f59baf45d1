/*
 * Maps each store operation to one HTTP verb and one relative route, and sends every call through
 * SendAsync. SendAsync serialises the request object, sends it on the injected HttpClient and
 * turns the reply into an ApiResponse. Lookup tables and the product list are GETs without a body.
 * Filtered lists and most single reads are POSTs to list and read routes, with the filter or key
 * as JSON; updates use PUT and removals use DELETE with a JSON body. A few calls put an integer id
 * into the path instead. The only state is the static serializer options and the HttpClient, both
 * read-only after construction.
 */
using MeldeRo.Application.Abstractions.Vendor.DordaVia;
using MeldeRo.Application.DTOs;
using MeldeRo.Application.DTOs.Auth.Login.Request;
using MeldeRo.Application.DTOs.Auth.Login.Response;
using MeldeRo.Application.DTOs.Auth.Me.Response;
using MeldeRo.Application.DTOs.Auth.Refresh.Request;
using MeldeRo.Application.DTOs.Auth.Refresh.Response;
using MeldeRo.Application.DTOs.Auth.VerifyResetToken.Request;
using MeldeRo.Application.DTOs.Auth.VerifyResetToken.Response;
using MeldeRo.Application.DTOs.CargoCompany.ListCargoCompany.Response;
using MeldeRo.Application.DTOs.CargoFeeType.ListCargoFeeType.Response;
using MeldeRo.Application.DTOs.Category.CreateCategory.Request;
using MeldeRo.Application.DTOs.Category.CreateCategory.Response;
using MeldeRo.Application.DTOs.Category.ListCategory.Request;
using MeldeRo.Application.DTOs.Category.ListCategory.Response;
using MeldeRo.Application.DTOs.Category.ReadCategory.Request;
using MeldeRo.Application.DTOs.Category.ReadCategory.Response;
using MeldeRo.Application.DTOs.Category.RemoveCategory.Request;
using MeldeRo.Application.DTOs.Category.RemoveCategory.Response;
using MeldeRo.Application.DTOs.Category.UpdateCategory.Request;
using MeldeRo.Application.DTOs.Category.UpdateCategory.Response;
using MeldeRo.Application.DTOs.CurrencyType.ListCurrencyType.Response;
using MeldeRo.Application.DTOs.Customer.CreateCustomer.Request;
using MeldeRo.Application.DTOs.Customer.CreateCustomer.Response;
using MeldeRo.Application.DTOs.Customer.ListCustomer.Request;
using MeldeRo.Application.DTOs.Customer.ListCustomer.Response;
using MeldeRo.Application.DTOs.Customer.ReadCustomer.Request;
using MeldeRo.Application.DTOs.Customer.ReadCustomer.Response;
using MeldeRo.Application.DTOs.Customer.RemoveCustomer.Request;
using MeldeRo.Application.DTOs.Customer.RemoveCustomer.Response;
using MeldeRo.Application.DTOs.Customer.UpdateCustomer.Request;
using MeldeRo.Application.DTOs.Customer.UpdateCustomer.Response;
using MeldeRo.Application.DTOs.Customer.UpdateCustomerErpCode.Request;
using MeldeRo.Application.DTOs.Customer.UpdateCustomerErpCode.Response;
using MeldeRo.Application.DTOs.Location.ListCity.Request;
using MeldeRo.Application.DTOs.Location.ListCity.Response;
using MeldeRo.Application.DTOs.Location.ListCountry.Request;
using MeldeRo.Application.DTOs.Location.ListCountry.Response;
using MeldeRo.Application.DTOs.Location.ListDistrict.Request;
using MeldeRo.Application.DTOs.Location.ListDistrict.Response;
using MeldeRo.Application.DTOs.Manufacturer.CreateManufacturer.Request;
using MeldeRo.Application.DTOs.Manufacturer.CreateManufacturer.Response;
using MeldeRo.Application.DTOs.Manufacturer.ListManufacturer.Request;
using MeldeRo.Application.DTOs.Manufacturer.ListManufacturer.Response;
using MeldeRo.Application.DTOs.Manufacturer.ReadManufacturer.Request;
using MeldeRo.Application.DTOs.Manufacturer.ReadManufacturer.Response;
using MeldeRo.Application.DTOs.Manufacturer.RemoveManufacturer.Request;
using MeldeRo.Application.DTOs.Manufacturer.RemoveManufacturer.Response;
using MeldeRo.Application.DTOs.Manufacturer.UpdateManufacturer.Request;
using MeldeRo.Application.DTOs.Manufacturer.UpdateManufacturer.Response;
using MeldeRo.Application.DTOs.NebimV3.ReadNebimV3.Request;
using MeldeRo.Application.DTOs.NebimV3.ReadNebimV3.Response;
using MeldeRo.Application.DTOs.Netsis.ReadNetsis.Request;
using MeldeRo.Application.DTOs.Netsis.ReadNetsis.Response;
using MeldeRo.Application.DTOs.Option.CreateOptionGroup.Request;
using MeldeRo.Application.DTOs.Option.CreateOptionGroup.Response;
using MeldeRo.Application.DTOs.Option.CreateOptionValue.Request;
using MeldeRo.Application.DTOs.Option.CreateOptionValue.Response;
using MeldeRo.Application.DTOs.Option.ListOptionGroup.Request;
using MeldeRo.Application.DTOs.Option.ListOptionGroup.Response;
using MeldeRo.Application.DTOs.Option.ListOptionValue.Request;
using MeldeRo.Application.DTOs.Option.ListOptionValue.Response;
using MeldeRo.Application.DTOs.Option.ReadOptionGroup.Request;
using MeldeRo.Application.DTOs.Option.ReadOptionGroup.Response;
using MeldeRo.Application.DTOs.Option.ReadOptionValue.Request;
using MeldeRo.Application.DTOs.Option.ReadOptionValue.Response;
using MeldeRo.Application.DTOs.Option.RemoveOptionGroup.Request;
using MeldeRo.Application.DTOs.Option.RemoveOptionGroup.Response;
using MeldeRo.Application.DTOs.Option.RemoveOptionValue.Request;
using MeldeRo.Application.DTOs.Option.RemoveOptionValue.Response;
using MeldeRo.Application.DTOs.Option.UpdateOptionGroup.Request;
using MeldeRo.Application.DTOs.Option.UpdateOptionGroup.Response;
using MeldeRo.Application.DTOs.Option.UpdateOptionValue.Request;
using MeldeRo.Application.DTOs.Option.UpdateOptionValue.Response;
using MeldeRo.Application.DTOs.Order.ListOrder.Request;
using MeldeRo.Application.DTOs.Order.ListOrder.Response;
using MeldeRo.Application.DTOs.Order.ReadOrder.Request;
using MeldeRo.Application.DTOs.Order.ReadOrder.Response;
using MeldeRo.Application.DTOs.Order.SyncOrderInvoice.Request;
using MeldeRo.Application.DTOs.Order.SyncOrderInvoice.Response;
using MeldeRo.Application.DTOs.Order.UpdateOrderErpCode.Request;
using MeldeRo.Application.DTOs.Order.UpdateOrderErpCode.Response;
using MeldeRo.Application.DTOs.OrderStatus.ListOrderStatus.Response;
using MeldeRo.Application.DTOs.PaymentType.ListPaymentType.Response;
using MeldeRo.Application.DTOs.Product.CreateProduct.Request;
using MeldeRo.Application.DTOs.Product.CreateProduct.Response;
using MeldeRo.Application.DTOs.Product.ImportProduct.Request;
using MeldeRo.Application.DTOs.Product.ImportProduct.Response;
using MeldeRo.Application.DTOs.Product.ImportProductBarcode.Request;
using MeldeRo.Application.DTOs.Product.ImportProductBarcode.Response;
using MeldeRo.Application.DTOs.Product.ImportProductImage.Request;
using MeldeRo.Application.DTOs.Product.ImportProductImage.Response;
using MeldeRo.Application.DTOs.Product.ListProduct.Request;
using MeldeRo.Application.DTOs.Product.ListProduct.Response;
using MeldeRo.Application.DTOs.Product.ReadProduct.Request;
using MeldeRo.Application.DTOs.Product.ReadProduct.Response;
using MeldeRo.Application.DTOs.Product.RemoveProduct.Request;
using MeldeRo.Application.DTOs.Product.RemoveProduct.Response;
using MeldeRo.Application.DTOs.Product.UpdateProduct.Request;
using MeldeRo.Application.DTOs.Product.UpdateProduct.Response;
using MeldeRo.Application.DTOs.Product.UpdateProductQuantity.Request;
using MeldeRo.Application.DTOs.Product.UpdateProductQuantity.Response;
using MeldeRo.Application.DTOs.Source.ListSource.Request;
using MeldeRo.Application.DTOs.Source.ListSource.Response;
using MeldeRo.Application.DTOs.Supplier.CreateSupplier.Request;
using MeldeRo.Application.DTOs.Supplier.CreateSupplier.Response;
using MeldeRo.Application.DTOs.Supplier.ListSupplier.Request;
using MeldeRo.Application.DTOs.Supplier.ListSupplier.Response;
using MeldeRo.Application.DTOs.Supplier.ReadSupplier.Request;
using MeldeRo.Application.DTOs.Supplier.ReadSupplier.Response;
using MeldeRo.Application.DTOs.Supplier.RemoveSupplier.Request;
using MeldeRo.Application.DTOs.Supplier.RemoveSupplier.Response;
using MeldeRo.Application.DTOs.Supplier.UpdateSupplier.Request;
using MeldeRo.Application.DTOs.Supplier.UpdateSupplier.Response;
using MeldeRo.Application.DTOs.SysMond.ReadSysMond.Request;
using MeldeRo.Application.DTOs.SysMond.ReadSysMond.Response;
using MeldeRo.Application.DTOs.Tax.ListTax.Response;
using System.Text;
using System.Text.Json;

namespace MeldeRo.Infrastructure.Vendor.DordaVia;

/// <summary>
/// Typed client for the store platform API; the base address comes from the HttpClient that
/// AddHttpClient hands in. Each method is one call whose reply body is the ApiResponse envelope. A
/// non-success status, an unreadable body or a transport error comes back as Success false with
/// the error in Message.
/// </summary>
public class DordaViaClient : IDordaViaClient
{
    /// <summary>
    /// Web defaults write camelCase property names and match names case-insensitively on read. One
    /// instance serves both directions, so request and reply naming agree. It is static because
    /// JsonSerializerOptions caches type metadata once used, and a new instance per call would
    /// repeat that work.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);

    /// <summary>
    /// Set once in the constructor and never disposed here. Whatever default headers, timeout and
    /// base address the HttpClient carries apply to every call below.
    /// </summary>
    private readonly HttpClient _httpClient;

    /// <summary>
    /// There is no null check. A null client only fails at the first call, where the
    /// NullReferenceException is caught in SendAsync and returned as Success false.
    /// </summary>
    public DordaViaClient(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    // Auth
    public Task<ApiResponse<LoginResponse>> LoginAsync(LoginRequest request, CancellationToken cancellationToken = default) => SendAsync<LoginResponse>(HttpMethod.Post, "api/auth/login", request, cancellationToken);
    /// <summary>
    /// Posts the refresh request to its own route and returns the reply as it is; nothing here
    /// stores new tokens on the HttpClient.
    /// </summary>
    public Task<ApiResponse<RefreshResponse>> RefreshTokenAsync(RefreshRequest request, CancellationToken cancellationToken = default) => SendAsync<RefreshResponse>(HttpMethod.Post, "api/auth/refresh", request, cancellationToken);
    /// <summary>
    /// A null body means SendAsync attaches no Content, so this GET goes out without a body or
    /// Content-Type header.
    /// </summary>
    public Task<ApiResponse<MeResponse>> MeAsync(CancellationToken cancellationToken = default) => SendAsync<MeResponse>(HttpMethod.Get, "api/auth/me", null, cancellationToken);
    /// <summary>
    /// Whether the token passes is read from the returned envelope; a non-2xx reply instead yields
    /// Success false with the status and body in Message.
    /// </summary>
    public Task<ApiResponse<VerifyResetTokenResponse>> VerifyResetTokenAsync(VerifyResetTokenRequest request, CancellationToken cancellationToken = default) => SendAsync<VerifyResetTokenResponse>(HttpMethod.Post, "api/auth/verify-reset-token", request, cancellationToken);

    // CargoCompany
    public Task<ApiResponse<List<ListCargoCompanyResponse>>> ListCargoCompanyAsync(CancellationToken cancellationToken = default) => SendAsync<List<ListCargoCompanyResponse>>(HttpMethod.Get, "api/cargo-companies", null, cancellationToken);

    // CargoFeeType
    public Task<ApiResponse<List<ListCargoFeeTypeResponse>>> ListCargoFeeTypeAsync(CancellationToken cancellationToken = default) => SendAsync<List<ListCargoFeeTypeResponse>>(HttpMethod.Get, "api/cargo-fee-types", null, cancellationToken);

    // Category
    public Task<ApiResponse<CreateCategoryResponse>> CreateCategoryAsync(CreateCategoryRequest request, CancellationToken cancellationToken = default) => SendAsync<CreateCategoryResponse>(HttpMethod.Post, "api/categories", request, cancellationToken);
    /// <summary>
    /// A filtered list is sent as a POST to a /list route so the filter can travel as a JSON body;
    /// the reply is deserialised straight into a List of rows inside the envelope.
    /// </summary>
    public Task<ApiResponse<List<ListCategoryResponse>>> ListCategoryAsync(ListCategoryRequest request, CancellationToken cancellationToken = default) => SendAsync<List<ListCategoryResponse>>(HttpMethod.Post, "api/categories/list", request, cancellationToken);
    /// <summary>
    /// DELETE carries the request as a JSON body, which HttpRequestMessage allows, so the record to
    /// remove is named in the body and not in the route.
    /// </summary>
    public Task<ApiResponse<RemoveCategoryResponse>> RemoveCategoryAsync(RemoveCategoryRequest request, CancellationToken cancellationToken = default) => SendAsync<RemoveCategoryResponse>(HttpMethod.Delete, "api/categories", request, cancellationToken);
    /// <summary>
    /// Update and create share the collection route and differ only in verb: PUT here, POST in
    /// CreateCategoryAsync.
    /// </summary>
    public Task<ApiResponse<UpdateCategoryResponse>> UpdateCategoryAsync(UpdateCategoryRequest request, CancellationToken cancellationToken = default) => SendAsync<UpdateCategoryResponse>(HttpMethod.Put, "api/categories", request, cancellationToken);
    /// <summary>
    /// Reading one category is a POST to /read with the key in the body, not a GET with an id in
    /// the path.
    /// </summary>
    public Task<ApiResponse<ReadCategoryResponse>> ReadCategoryAsync(ReadCategoryRequest request, CancellationToken cancellationToken = default) => SendAsync<ReadCategoryResponse>(HttpMethod.Post, "api/categories/read", request, cancellationToken);

    // CurrencyType
    public Task<ApiResponse<List<ListCurrencyTypeResponse>>> ListCurrencyTypeAsync(CancellationToken cancellationToken = default) => SendAsync<List<ListCurrencyTypeResponse>>(HttpMethod.Get, "api/currency-types", null, cancellationToken);

    // Customer
    public Task<ApiResponse<CreateCustomerResponse>> CreateCustomerAsync(CreateCustomerRequest request, CancellationToken cancellationToken = default) => SendAsync<CreateCustomerResponse>(HttpMethod.Post, "api/customers", request, cancellationToken);
    /// <summary>
    /// Same pattern as the category list: the filter goes in the POST body and the reply is a list
    /// of rows.
    /// </summary>
    public Task<ApiResponse<List<ListCustomerResponse>>> ListCustomerAsync(ListCustomerRequest request, CancellationToken cancellationToken = default) => SendAsync<List<ListCustomerResponse>>(HttpMethod.Post, "api/customers/list", request, cancellationToken);
    /// <summary>
    /// Removal is identified by the body, as for categories; Success in the reply is whatever the
    /// store reports.
    /// </summary>
    public Task<ApiResponse<RemoveCustomerResponse>> RemoveCustomerAsync(RemoveCustomerRequest request, CancellationToken cancellationToken = default) => SendAsync<RemoveCustomerResponse>(HttpMethod.Delete, "api/customers", request, cancellationToken);
    /// <summary>
    /// A full update is a PUT to the collection route; the ERP code has a separate route below.
    /// </summary>
    public Task<ApiResponse<UpdateCustomerResponse>> UpdateCustomerAsync(UpdateCustomerRequest request, CancellationToken cancellationToken = default) => SendAsync<UpdateCustomerResponse>(HttpMethod.Put, "api/customers", request, cancellationToken);
    /// <summary>
    /// Single customer read by POST with the key in the body.
    /// </summary>
    public Task<ApiResponse<ReadCustomerResponse>> ReadCustomerAsync(ReadCustomerRequest request, CancellationToken cancellationToken = default) => SendAsync<ReadCustomerResponse>(HttpMethod.Post, "api/customers/read", request, cancellationToken);
    /// <summary>
    /// Writes back the ERP code on its own PUT route carrying just UpdateCustomerErpCodeRequest,
    /// apart from the full customer update.
    /// </summary>
    public Task<ApiResponse<UpdateCustomerErpCodeResponse>> UpdateCustomerErpCodeAsync(UpdateCustomerErpCodeRequest request, CancellationToken cancellationToken = default) => SendAsync<UpdateCustomerErpCodeResponse>(HttpMethod.Put, "api/customers/erp-code", request, cancellationToken);

    // Location
    public Task<ApiResponse<List<ListCountryResponse>>> ListCountryAsync(ListCountryRequest request, CancellationToken cancellationToken = default) => SendAsync<List<ListCountryResponse>>(HttpMethod.Post, "api/countries/list", request, cancellationToken);
    /// <summary>
    /// Each location level (countries, cities, districts) has its own list route and request type,
    /// so narrowing by parent is up to the request object passed in.
    /// </summary>
    public Task<ApiResponse<List<ListCityResponse>>> ListCityAsync(ListCityRequest request, CancellationToken cancellationToken = default) => SendAsync<List<ListCityResponse>>(HttpMethod.Post, "api/cities/list", request, cancellationToken);
    /// <summary>
    /// District list, filtered the same way by its request body.
    /// </summary>
    public Task<ApiResponse<List<ListDistrictResponse>>> ListDistrictAsync(ListDistrictRequest request, CancellationToken cancellationToken = default) => SendAsync<List<ListDistrictResponse>>(HttpMethod.Post, "api/districts/list", request, cancellationToken);
    /// <summary>
    /// The id goes into the path: id 34 gives GET api/countries/34. The reply is a single
    /// ListCountryResponse, the same shape as one row of the country list.
    /// </summary>
    public Task<ApiResponse<ListCountryResponse>> ReadCountryAsync(int id, CancellationToken cancellationToken = default) => SendAsync<ListCountryResponse>(HttpMethod.Get, $"api/countries/{id}", null, cancellationToken);
    /// <summary>
    /// Same as the country read: id 7 gives GET api/cities/7, answered with one ListCityResponse.
    /// </summary>
    public Task<ApiResponse<ListCityResponse>> ReadCityAsync(int id, CancellationToken cancellationToken = default) => SendAsync<ListCityResponse>(HttpMethod.Get, $"api/cities/{id}", null, cancellationToken);
    /// <summary>
    /// Same path-id pattern for districts, reusing the district list row type for the single reply.
    /// </summary>
    public Task<ApiResponse<ListDistrictResponse>> ReadDistrictAsync(int id, CancellationToken cancellationToken = default) => SendAsync<ListDistrictResponse>(HttpMethod.Get, $"api/districts/{id}", null, cancellationToken);

    // Manufacturer
    public Task<ApiResponse<CreateManufacturerResponse>> CreateManufacturerAsync(CreateManufacturerRequest request, CancellationToken cancellationToken = default) => SendAsync<CreateManufacturerResponse>(HttpMethod.Post, "api/manufacturers", request, cancellationToken);
    /// <summary>
    /// Manufacturer list follows the filtered-list pattern: POST to /list with the filter as JSON.
    /// </summary>
    public Task<ApiResponse<List<ListManufacturerResponse>>> ListManufacturerAsync(ListManufacturerRequest request, CancellationToken cancellationToken = default) => SendAsync<List<ListManufacturerResponse>>(HttpMethod.Post, "api/manufacturers/list", request, cancellationToken);
    /// <summary>
    /// Removal by JSON body on DELETE, as for the other entities.
    /// </summary>
    public Task<ApiResponse<RemoveManufacturerResponse>> RemoveManufacturerAsync(RemoveManufacturerRequest request, CancellationToken cancellationToken = default) => SendAsync<RemoveManufacturerResponse>(HttpMethod.Delete, "api/manufacturers", request, cancellationToken);
    /// <summary>
    /// Full update by PUT to the collection route.
    /// </summary>
    public Task<ApiResponse<UpdateManufacturerResponse>> UpdateManufacturerAsync(UpdateManufacturerRequest request, CancellationToken cancellationToken = default) => SendAsync<UpdateManufacturerResponse>(HttpMethod.Put, "api/manufacturers", request, cancellationToken);
    /// <summary>
    /// Single read by POST to /read with the key in the body.
    /// </summary>
    public Task<ApiResponse<ReadManufacturerResponse>> ReadManufacturerAsync(ReadManufacturerRequest request, CancellationToken cancellationToken = default) => SendAsync<ReadManufacturerResponse>(HttpMethod.Post, "api/manufacturers/read", request, cancellationToken);

    // NebimV3
    public Task<ApiResponse<ReadNebimV3Response>> ReadNebimV3Async(ReadNebimV3Request request, CancellationToken cancellationToken = default) => SendAsync<ReadNebimV3Response>(HttpMethod.Post, "api/nebim-v3/read", request, cancellationToken);

    // Netsis
    public Task<ApiResponse<ReadNetsisResponse>> ReadNetsisAsync(ReadNetsisRequest request, CancellationToken cancellationToken = default) => SendAsync<ReadNetsisResponse>(HttpMethod.Post, "api/netsis/read", request, cancellationToken);

    // OptionGroup
    public Task<ApiResponse<CreateOptionGroupResponse>> CreateOptionGroupAsync(CreateOptionGroupRequest request, CancellationToken cancellationToken = default) => SendAsync<CreateOptionGroupResponse>(HttpMethod.Post, "api/option-groups", request, cancellationToken);
    /// <summary>
    /// Option group list via POST with the filter in the body; the reply is a list of rows.
    /// </summary>
    public Task<ApiResponse<List<ListOptionGroupResponse>>> ListOptionGroupAsync(ListOptionGroupRequest request, CancellationToken cancellationToken = default) => SendAsync<List<ListOptionGroupResponse>>(HttpMethod.Post, "api/option-groups/list", request, cancellationToken);
    /// <summary>
    /// Removes an option group identified by the DELETE body.
    /// </summary>
    public Task<ApiResponse<RemoveOptionGroupResponse>> RemoveOptionGroupAsync(RemoveOptionGroupRequest request, CancellationToken cancellationToken = default) => SendAsync<RemoveOptionGroupResponse>(HttpMethod.Delete, "api/option-groups", request, cancellationToken);
    /// <summary>
    /// Updates an option group by PUT to the shared collection route.
    /// </summary>
    public Task<ApiResponse<UpdateOptionGroupResponse>> UpdateOptionGroupAsync(UpdateOptionGroupRequest request, CancellationToken cancellationToken = default) => SendAsync<UpdateOptionGroupResponse>(HttpMethod.Put, "api/option-groups", request, cancellationToken);
    /// <summary>
    /// Reads one option group by POST to /read.
    /// </summary>
    public Task<ApiResponse<ReadOptionGroupResponse>> ReadOptionGroupAsync(ReadOptionGroupRequest request, CancellationToken cancellationToken = default) => SendAsync<ReadOptionGroupResponse>(HttpMethod.Post, "api/option-groups/read", request, cancellationToken);

    // OptionValue
    public Task<ApiResponse<CreateOptionValueResponse>> CreateOptionValueAsync(CreateOptionValueRequest request, CancellationToken cancellationToken = default) => SendAsync<CreateOptionValueResponse>(HttpMethod.Post, "api/option-values", request, cancellationToken);
    /// <summary>
    /// Option values have their own routes apart from groups; this list is filtered by the request
    /// body.
    /// </summary>
    public Task<ApiResponse<List<ListOptionValueResponse>>> ListOptionValueAsync(ListOptionValueRequest request, CancellationToken cancellationToken = default) => SendAsync<List<ListOptionValueResponse>>(HttpMethod.Post, "api/option-values/list", request, cancellationToken);
    /// <summary>
    /// Removes an option value identified by the DELETE body.
    /// </summary>
    public Task<ApiResponse<RemoveOptionValueResponse>> RemoveOptionValueAsync(RemoveOptionValueRequest request, CancellationToken cancellationToken = default) => SendAsync<RemoveOptionValueResponse>(HttpMethod.Delete, "api/option-values", request, cancellationToken);
    /// <summary>
    /// Updates an option value by PUT to the collection route.
    /// </summary>
    public Task<ApiResponse<UpdateOptionValueResponse>> UpdateOptionValueAsync(UpdateOptionValueRequest request, CancellationToken cancellationToken = default) => SendAsync<UpdateOptionValueResponse>(HttpMethod.Put, "api/option-values", request, cancellationToken);
    /// <summary>
    /// Reads one option value by POST to /read.
    /// </summary>
    public Task<ApiResponse<ReadOptionValueResponse>> ReadOptionValueAsync(ReadOptionValueRequest request, CancellationToken cancellationToken = default) => SendAsync<ReadOptionValueResponse>(HttpMethod.Post, "api/option-values/read", request, cancellationToken);

    // Order
    public Task<ApiResponse<List<ListOrderResponse>>> ListOrderAsync(ListOrderRequest request, CancellationToken cancellationToken = default) => SendAsync<List<ListOrderResponse>>(HttpMethod.Post, "api/orders/list", request, cancellationToken);
    /// <summary>
    /// Single order read by POST with the key in the body, not by an id in the path.
    /// </summary>
    public Task<ApiResponse<ReadOrderResponse>> ReadOrderAsync(ReadOrderRequest request, CancellationToken cancellationToken = default) => SendAsync<ReadOrderResponse>(HttpMethod.Post, "api/orders/read", request, cancellationToken);
    /// <summary>
    /// Like the customer ERP code call: a PUT to api/orders/erp-code with only the code update in
    /// the body.
    /// </summary>
    public Task<ApiResponse<UpdateOrderErpCodeResponse>> UpdateOrderErpCodeAsync(UpdateOrderErpCodeRequest request, CancellationToken cancellationToken = default) => SendAsync<UpdateOrderErpCodeResponse>(HttpMethod.Put, "api/orders/erp-code", request, cancellationToken);
    /// <summary>
    /// Mixes both styles: the order id goes into the path and the invoice data into the PUT body,
    /// so id 1205 gives PUT api/orders/1205/invoice.
    /// </summary>
    public Task<ApiResponse<SyncOrderInvoiceResponse>> SyncOrderInvoiceAsync(int orderDordaViaId, SyncOrderInvoiceRequest request, CancellationToken cancellationToken = default) => SendAsync<SyncOrderInvoiceResponse>(HttpMethod.Put, $"api/orders/{orderDordaViaId}/invoice", request, cancellationToken);

    // OrderStatus
    public Task<ApiResponse<List<ListOrderStatusResponse>>> ListOrderStatusAsync(CancellationToken cancellationToken = default) => SendAsync<List<ListOrderStatusResponse>>(HttpMethod.Get, "api/order-statuses", null, cancellationToken);

    // PaymentType
    public Task<ApiResponse<List<ListPaymentTypeResponse>>> ListPaymentTypeAsync(CancellationToken cancellationToken = default) => SendAsync<List<ListPaymentTypeResponse>>(HttpMethod.Get, "api/payment-types", null, cancellationToken);

    // Product
    public Task<ApiResponse<CreateProductResponse>> CreateProductAsync(CreateProductRequest request, CancellationToken cancellationToken = default) => SendAsync<CreateProductResponse>(HttpMethod.Post, "api/products", request, cancellationToken);
    /// <summary>
    /// Unlike the other entity lists, this one takes no filter and uses GET. Whatever the route
    /// returns arrives in one response, with no paging done here.
    /// </summary>
    public Task<ApiResponse<List<ListProductResponse>>> ListProductAsync(CancellationToken cancellationToken = default) => SendAsync<List<ListProductResponse>>(HttpMethod.Get, "api/products", null, cancellationToken);
    /// <summary>
    /// Removes a product identified by the DELETE body.
    /// </summary>
    public Task<ApiResponse<RemoveProductResponse>> RemoveProductAsync(RemoveProductRequest request, CancellationToken cancellationToken = default) => SendAsync<RemoveProductResponse>(HttpMethod.Delete, "api/products", request, cancellationToken);
    /// <summary>
    /// A full product update by PUT; stock quantity has its own route further down.
    /// </summary>
    public Task<ApiResponse<UpdateProductResponse>> UpdateProductAsync(UpdateProductRequest request, CancellationToken cancellationToken = default) => SendAsync<UpdateProductResponse>(HttpMethod.Put, "api/products", request, cancellationToken);
    /// <summary>
    /// Reads one product by POST to /read.
    /// </summary>
    public Task<ApiResponse<ReadProductResponse>> ReadProductAsync(ReadProductRequest request, CancellationToken cancellationToken = default) => SendAsync<ReadProductResponse>(HttpMethod.Post, "api/products/read", request, cancellationToken);
    /// <summary>
    /// Products, their barcodes and their images are imported by three separate POSTs; this client
    /// neither orders nor links them, so callers choose the sequence.
    /// </summary>
    public Task<ApiResponse<ImportProductResponse>> ImportProductAsync(ImportProductRequest request, CancellationToken cancellationToken = default) => SendAsync<ImportProductResponse>(HttpMethod.Post, "api/products/import", request, cancellationToken);
    /// <summary>
    /// Barcode import on its own route, independent of the product import call.
    /// </summary>
    public Task<ApiResponse<ImportProductBarcodeResponse>> ImportProductBarcodeAsync(ImportProductBarcodeRequest request, CancellationToken cancellationToken = default) => SendAsync<ImportProductBarcodeResponse>(HttpMethod.Post, "api/products/import-barcode", request, cancellationToken);
    /// <summary>
    /// Image import on its own route, independent of the product import call.
    /// </summary>
    public Task<ApiResponse<ImportProductImageResponse>> ImportProductImageAsync(ImportProductImageRequest request, CancellationToken cancellationToken = default) => SendAsync<ImportProductImageResponse>(HttpMethod.Post, "api/products/import-image", request, cancellationToken);
    /// <summary>
    /// Quantity-only update on a separate PUT route, apart from UpdateProductAsync.
    /// </summary>
    public Task<ApiResponse<UpdateProductQuantityResponse>> UpdateProductQuantityAsync(UpdateProductQuantityRequest request, CancellationToken cancellationToken = default) => SendAsync<UpdateProductQuantityResponse>(HttpMethod.Put, "api/products/quantity", request, cancellationToken);

    // Source
    public Task<ApiResponse<List<ListSourceResponse>>> ListSourceAsync(ListSourceRequest request, CancellationToken cancellationToken = default) => SendAsync<List<ListSourceResponse>>(HttpMethod.Post, "api/sources/list", request, cancellationToken);

    // Supplier
    public Task<ApiResponse<CreateSupplierResponse>> CreateSupplierAsync(CreateSupplierRequest request, CancellationToken cancellationToken = default) => SendAsync<CreateSupplierResponse>(HttpMethod.Post, "api/suppliers", request, cancellationToken);
    /// <summary>
    /// Supplier list by POST with the filter in the body.
    /// </summary>
    public Task<ApiResponse<List<ListSupplierResponse>>> ListSupplierAsync(ListSupplierRequest request, CancellationToken cancellationToken = default) => SendAsync<List<ListSupplierResponse>>(HttpMethod.Post, "api/suppliers/list", request, cancellationToken);
    /// <summary>
    /// Removes a supplier identified by the DELETE body.
    /// </summary>
    public Task<ApiResponse<RemoveSupplierResponse>> RemoveSupplierAsync(RemoveSupplierRequest request, CancellationToken cancellationToken = default) => SendAsync<RemoveSupplierResponse>(HttpMethod.Delete, "api/suppliers", request, cancellationToken);
    /// <summary>
    /// Updates a supplier by PUT to the collection route.
    /// </summary>
    public Task<ApiResponse<UpdateSupplierResponse>> UpdateSupplierAsync(UpdateSupplierRequest request, CancellationToken cancellationToken = default) => SendAsync<UpdateSupplierResponse>(HttpMethod.Put, "api/suppliers", request, cancellationToken);
    /// <summary>
    /// Reads one supplier by POST to /read.
    /// </summary>
    public Task<ApiResponse<ReadSupplierResponse>> ReadSupplierAsync(ReadSupplierRequest request, CancellationToken cancellationToken = default) => SendAsync<ReadSupplierResponse>(HttpMethod.Post, "api/suppliers/read", request, cancellationToken);

    // SysMond
    public Task<ApiResponse<ReadSysMondResponse>> ReadSysmondAsync(ReadSysMondRequest request, CancellationToken cancellationToken = default) => SendAsync<ReadSysMondResponse>(HttpMethod.Post, "api/sysmond/read", request, cancellationToken);

    // Tax
    public Task<ApiResponse<List<ListTaxResponse>>> ListTaxAsync(CancellationToken cancellationToken = default) => SendAsync<List<ListTaxResponse>>(HttpMethod.Get, "api/taxes", null, cancellationToken);

    /// <summary>
    /// Builds, sends and reads one request. Every failure except caller cancellation becomes an
    /// ApiResponse with Success false, so callers check Success rather than catching exceptions.
    /// The route is relative and is joined to the HttpClient's BaseAddress.
    /// </summary>
    private async Task<ApiResponse<T>> SendAsync<T>(HttpMethod method, string route, object? body, CancellationToken cancellationToken)
    {
        // The try spans request serialisation, sending and reading. A serialiser error, a network
        // failure, an HttpClient timeout or malformed reply JSON therefore all end in the catch
        // below.
        try
        {
            // A relative route needs a BaseAddress on the client; without one the send throws, and
            // the catch turns that into Success false. The using disposes the request and its
            // content once the method returns.
            using var request = new HttpRequestMessage(method, route);
            // GETs pass null, so they get no Content. Any non-null body, even an empty object, is
            // sent as UTF-8 JSON.
            if (body is not null)
                request.Content = new StringContent(JsonSerializer.Serialize(body, JsonOptions), Encoding.UTF8, "application/json");

            // The default completion option buffers the whole reply before returning, so the
            // string read next comes from memory.
            using var response = await _httpClient.SendAsync(request, cancellationToken);
            // The body is read before the status check so that an error reply's body can go into
            // Message.
            var content = await response.Content.ReadAsStringAsync(cancellationToken);

            // Any status outside 200–299 stops here without parsing. For example, 404 with reason
            // "Not Found" and body {"error":"x"} gives Message 404 Not Found: {"error":"x"}.
            if (!response.IsSuccessStatusCode)
                return new ApiResponse<T> { Success = false, Message = $"{(int)response.StatusCode} {response.ReasonPhrase}: {content}" };

            // A 2xx body is taken as the envelope itself, so Success and Message come from the
            // store. The JSON literal null gives null and the fixed fallback below, while an empty
            // or non-JSON body throws JsonException and ends in the catch.
            return JsonSerializer.Deserialize<ApiResponse<T>>(content, JsonOptions)
                   ?? new ApiResponse<T> { Success = false, Message = "Bos yanit" };
        }
        catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
        {
            // The filter lets the cancellation exception from the caller's own token propagate. A
            // timeout also throws a cancellation exception, but with that token not cancelled, so
            // it is returned here as Success false. Only the exception message is kept, not its
            // type or stack.
            return new ApiResponse<T> { Success = false, Message = ex.Message };
        }
    }
}
