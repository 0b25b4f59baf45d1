/*
 * Declares the typed calls to DordaVia, grouped by resource: auth, parameterless lookup lists such
 * as cargo companies, currencies, order statuses, payment types and taxes,
 * create/list/read/update/remove sets for categories, customers, manufacturers, option groups,
 * option values and suppliers, a wider product set with imports, order and location queries, and
 * single reads for NebimV3, Netsis and SysMond. Every method is asynchronous, wraps its payload in
 * ApiResponse and takes an optional CancellationToken that defaults to none. Most operations pair
 * a Request DTO with a Response DTO from the imported namespaces, while the lookup lists import
 * only a Response.
 */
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

namespace MeldeRo.Application.Abstractions.Vendor.DordaVia;

/// <summary>
/// List operations return ApiResponse of a List of per-item DTOs, while create, read, update,
/// remove, import and sync return ApiResponse of one DTO, so callers unwrap either a collection or
/// a single item depending on the operation.
/// </summary>
public interface IDordaViaClient
{
    // Auth
    Task<ApiResponse<LoginResponse>> LoginAsync(LoginRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Refreshing has its own RefreshRequest and RefreshResponse, separate from the login pair, so
    /// a refresh is a distinct call whose result is read from RefreshResponse, not LoginResponse.
    /// </summary>
    Task<ApiResponse<RefreshResponse>> RefreshTokenAsync(RefreshRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Takes no request, so nothing identifying the caller is passed as an argument; the
    /// implementation has to obtain it from somewhere other than its parameters.
    /// </summary>
    Task<ApiResponse<MeResponse>> MeAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// The value being checked travels inside VerifyResetTokenRequest rather than as a separate
    /// argument, and the outcome comes back as a VerifyResetTokenResponse.
    /// </summary>
    Task<ApiResponse<VerifyResetTokenResponse>> VerifyResetTokenAsync(VerifyResetTokenRequest request, CancellationToken cancellationToken = default);

    // CargoCompany
    Task<ApiResponse<List<ListCargoCompanyResponse>>> ListCargoCompanyAsync(CancellationToken cancellationToken = default);

    // CargoFeeType
    Task<ApiResponse<List<ListCargoFeeTypeResponse>>> ListCargoFeeTypeAsync(CancellationToken cancellationToken = default);

    // Category
    Task<ApiResponse<CreateCategoryResponse>> CreateCategoryAsync(CreateCategoryRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Unlike the parameterless lookups above, category listing takes a ListCategoryRequest, so its
    /// criteria are set per call; the result is a List even when a single category comes back.
    /// </summary>
    Task<ApiResponse<List<ListCategoryResponse>>> ListCategoryAsync(ListCategoryRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Removal returns a RemoveCategoryResponse body rather than a bare success flag, so the
    /// outcome is read from that DTO and the ApiResponse around it.
    /// </summary>
    Task<ApiResponse<RemoveCategoryResponse>> RemoveCategoryAsync(RemoveCategoryRequest request, CancellationToken cancellationToken = default);
    Task<ApiResponse<UpdateCategoryResponse>> UpdateCategoryAsync(UpdateCategoryRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// ReadCategoryResponse is a different type from the ListCategoryResponse items, so code that
    /// moves between list and read results has to map between the two shapes.
    /// </summary>
    Task<ApiResponse<ReadCategoryResponse>> ReadCategoryAsync(ReadCategoryRequest request, CancellationToken cancellationToken = default);


    // CurrencyType
    Task<ApiResponse<List<ListCurrencyTypeResponse>>> ListCurrencyTypeAsync(CancellationToken cancellationToken = default);

    // Customer
    Task<ApiResponse<CreateCustomerResponse>> CreateCustomerAsync(CreateCustomerRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Customer listing follows the category pattern: criteria in ListCustomerRequest, results as a
    /// List of ListCustomerResponse.
    /// </summary>
    Task<ApiResponse<List<ListCustomerResponse>>> ListCustomerAsync(ListCustomerRequest request, CancellationToken cancellationToken = default);
    Task<ApiResponse<RemoveCustomerResponse>> RemoveCustomerAsync(RemoveCustomerRequest request, CancellationToken cancellationToken = default);
    Task<ApiResponse<UpdateCustomerResponse>> UpdateCustomerAsync(UpdateCustomerRequest request, CancellationToken cancellationToken = default);
    Task<ApiResponse<ReadCustomerResponse>> ReadCustomerAsync(ReadCustomerRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// ErpCode has its own update call and request type apart from UpdateCustomerAsync, so it can
    /// be written without building an UpdateCustomerRequest.
    /// </summary>
    Task<ApiResponse<UpdateCustomerErpCodeResponse>> UpdateCustomerErpCodeAsync(UpdateCustomerErpCodeRequest request, CancellationToken cancellationToken = default);

    // Location
    Task<ApiResponse<List<ListCountryResponse>>> ListCountryAsync(ListCountryRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// City and district lists each take their own request type, just as countries do, so each kind
    /// is fetched by a separate call.
    /// </summary>
    Task<ApiResponse<List<ListCityResponse>>> ListCityAsync(ListCityRequest request, CancellationToken cancellationToken = default);
    Task<ApiResponse<List<ListDistrictResponse>>> ListDistrictAsync(ListDistrictRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// The three location reads take a plain int id instead of a request DTO and return the same
    /// type as the matching list item: ReadCityAsync yields one ListCityResponse where
    /// ListCityAsync yields a List of them.
    /// </summary>
    Task<ApiResponse<ListCountryResponse>> ReadCountryAsync(int id, CancellationToken cancellationToken = default);
    Task<ApiResponse<ListCityResponse>> ReadCityAsync(int id, CancellationToken cancellationToken = default);
    Task<ApiResponse<ListDistrictResponse>> ReadDistrictAsync(int id, CancellationToken cancellationToken = default);

    // Manufacturer
    Task<ApiResponse<CreateManufacturerResponse>> CreateManufacturerAsync(CreateManufacturerRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Manufacturers follow the same create, list, remove, update and read set as categories, each
    /// with its own request and response DTOs.
    /// </summary>
    Task<ApiResponse<List<ListManufacturerResponse>>> ListManufacturerAsync(ListManufacturerRequest request, CancellationToken cancellationToken = default);
    Task<ApiResponse<RemoveManufacturerResponse>> RemoveManufacturerAsync(RemoveManufacturerRequest request, CancellationToken cancellationToken = default);
    Task<ApiResponse<UpdateManufacturerResponse>> UpdateManufacturerAsync(UpdateManufacturerRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// ReadManufacturerAsync takes a ReadManufacturerRequest rather than an int id, unlike the
    /// location reads above.
    /// </summary>
    Task<ApiResponse<ReadManufacturerResponse>> ReadManufacturerAsync(ReadManufacturerRequest request, CancellationToken cancellationToken = default);

    // NebimV3
    Task<ApiResponse<ReadNebimV3Response>> ReadNebimV3Async(ReadNebimV3Request request, CancellationToken cancellationToken = default);

    // Netsis
    Task<ApiResponse<ReadNetsisResponse>> ReadNetsisAsync(ReadNetsisRequest request, CancellationToken cancellationToken = default);

    // OptionGroup
    Task<ApiResponse<CreateOptionGroupResponse>> CreateOptionGroupAsync(CreateOptionGroupRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Option groups and option values have separate full sets of calls, each with its own request
    /// type, so group and value DTOs cannot be passed to one another's methods.
    /// </summary>
    Task<ApiResponse<List<ListOptionGroupResponse>>> ListOptionGroupAsync(ListOptionGroupRequest request, CancellationToken cancellationToken = default);
    Task<ApiResponse<RemoveOptionGroupResponse>> RemoveOptionGroupAsync(RemoveOptionGroupRequest request, CancellationToken cancellationToken = default);
    Task<ApiResponse<UpdateOptionGroupResponse>> UpdateOptionGroupAsync(UpdateOptionGroupRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// A single read returns ReadOptionGroupResponse, while group listing returns
    /// ListOptionGroupResponse items, a separate type.
    /// </summary>
    Task<ApiResponse<ReadOptionGroupResponse>> ReadOptionGroupAsync(ReadOptionGroupRequest request, CancellationToken cancellationToken = default);

    // OptionValue
    Task<ApiResponse<CreateOptionValueResponse>> CreateOptionValueAsync(CreateOptionValueRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Option value listing takes a ListOptionValueRequest, so which values come back is set by
    /// that request and not by any group call.
    /// </summary>
    Task<ApiResponse<List<ListOptionValueResponse>>> ListOptionValueAsync(ListOptionValueRequest request, CancellationToken cancellationToken = default);
    Task<ApiResponse<RemoveOptionValueResponse>> RemoveOptionValueAsync(RemoveOptionValueRequest request, CancellationToken cancellationToken = default);
    Task<ApiResponse<UpdateOptionValueResponse>> UpdateOptionValueAsync(UpdateOptionValueRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// ReadOptionValueAsync takes a request DTO rather than an int id, like every other read
    /// outside the location group.
    /// </summary>
    Task<ApiResponse<ReadOptionValueResponse>> ReadOptionValueAsync(ReadOptionValueRequest request, CancellationToken cancellationToken = default);

    // Order
    Task<ApiResponse<List<ListOrderResponse>>> ListOrderAsync(ListOrderRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Order calls here only list, read, update the ErpCode and sync an invoice; this interface
    /// declares no create or remove for orders.
    /// </summary>
    Task<ApiResponse<ReadOrderResponse>> ReadOrderAsync(ReadOrderRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Like the customer variant, the order ErpCode has its own request and response pair instead
    /// of a general order update.
    /// </summary>
    Task<ApiResponse<UpdateOrderErpCodeResponse>> UpdateOrderErpCodeAsync(UpdateOrderErpCodeRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// The only method taking both an int id and a request: the order is named by the separate
    /// orderDordaViaId argument next to SyncOrderInvoiceRequest, so callers must supply both.
    /// </summary>
    Task<ApiResponse<SyncOrderInvoiceResponse>> SyncOrderInvoiceAsync(int orderDordaViaId, SyncOrderInvoiceRequest request, CancellationToken cancellationToken = default);

    // OrderStatus
    Task<ApiResponse<List<ListOrderStatusResponse>>> ListOrderStatusAsync(CancellationToken cancellationToken = default);

    // PaymentType
    Task<ApiResponse<List<ListPaymentTypeResponse>>> ListPaymentTypeAsync(CancellationToken cancellationToken = default);


    // Product
    Task<ApiResponse<CreateProductResponse>> CreateProductAsync(CreateProductRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Unlike the other entity lists, product listing takes no request object, so callers cannot
    /// pass criteria through this method and get back whatever the implementation selects.
    /// </summary>
    Task<ApiResponse<List<ListProductResponse>>> ListProductAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// The product to remove is named inside RemoveProductRequest rather than by an int argument.
    /// </summary>
    Task<ApiResponse<RemoveProductResponse>> RemoveProductAsync(RemoveProductRequest request, CancellationToken cancellationToken = default);
    Task<ApiResponse<UpdateProductResponse>> UpdateProductAsync(UpdateProductRequest request, CancellationToken cancellationToken = default);
    Task<ApiResponse<ReadProductResponse>> ReadProductAsync(ReadProductRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Import is split into three calls, for product, barcode and image, each with its own request
    /// and ApiResponse, so a caller importing all three makes three calls and checks each result on
    /// its own.
    /// </summary>
    Task<ApiResponse<ImportProductResponse>> ImportProductAsync(ImportProductRequest request, CancellationToken cancellationToken = default);
    Task<ApiResponse<ImportProductBarcodeResponse>> ImportProductBarcodeAsync(ImportProductBarcodeRequest request, CancellationToken cancellationToken = default);
    Task<ApiResponse<ImportProductImageResponse>> ImportProductImageAsync(ImportProductImageRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Quantity has its own update call and DTO pair apart from UpdateProductAsync, so quantity
    /// changes need not build an UpdateProductRequest.
    /// </summary>
    Task<ApiResponse<UpdateProductQuantityResponse>> UpdateProductQuantityAsync(UpdateProductQuantityRequest request, CancellationToken cancellationToken = default);

    // Source
    Task<ApiResponse<List<ListSourceResponse>>> ListSourceAsync(ListSourceRequest request, CancellationToken cancellationToken = default);

    // Supplier
    Task<ApiResponse<CreateSupplierResponse>> CreateSupplierAsync(CreateSupplierRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Supplier listing takes criteria in ListSupplierRequest and returns a List of
    /// ListSupplierResponse, like categories and customers.
    /// </summary>
    Task<ApiResponse<List<ListSupplierResponse>>> ListSupplierAsync(ListSupplierRequest request, CancellationToken cancellationToken = default);
    Task<ApiResponse<RemoveSupplierResponse>> RemoveSupplierAsync(RemoveSupplierRequest request, CancellationToken cancellationToken = default);
    Task<ApiResponse<UpdateSupplierResponse>> UpdateSupplierAsync(UpdateSupplierRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// As with the other entity reads, ReadSupplierAsync returns one ReadSupplierResponse rather
    /// than the list item type.
    /// </summary>
    Task<ApiResponse<ReadSupplierResponse>> ReadSupplierAsync(ReadSupplierRequest request, CancellationToken cancellationToken = default);

    // SysMond
    Task<ApiResponse<ReadSysMondResponse>> ReadSysmondAsync(ReadSysMondRequest request, CancellationToken cancellationToken = default);

    // Tax
    Task<ApiResponse<List<ListTaxResponse>>> ListTaxAsync(CancellationToken cancellationToken = default);
}
