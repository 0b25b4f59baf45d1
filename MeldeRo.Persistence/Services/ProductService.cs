/*
 * Keeps local products, images, variants and variant-option combinations in step with the DordaVia
 * store and with ERP product rows. ImportAsync pulls the store's product list and updates or
 * creates local rows keyed by DordaViaId. SyncAsync links local rows that have no DordaViaId to
 * store records, matching on model, barcode, stock code, option value or file name and size.
 * ExportAsync sends products flagged IsDirty or lacking a DordaViaId to the store and writes the
 * returned ids back. CreateAsync applies ERP rows by model and barcode, creating reference data
 * through the private Upsert helpers and setting IsDirty so the next export sends the changes.
 * Each public method logs exceptions instead of rethrowing them.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Abstractions.Vendor.DordaVia;
using MeldeRo.Application.DTOs;
using MeldeRo.Application.DTOs.Erp;
using MeldeRo.Application.DTOs.Product.ImportProduct.Model;
using MeldeRo.Application.DTOs.Product.ImportProduct.Request;
using MeldeRo.Application.Repositories;
using MeldeRo.Application.Repositories.Category;
using MeldeRo.Application.Repositories.CurrencyType;
using MeldeRo.Application.Repositories.Manufacturer;
using MeldeRo.Application.Repositories.OptionGroup;
using MeldeRo.Application.Repositories.OptionValue;
using MeldeRo.Application.Repositories.OrderProduct;
using MeldeRo.Application.Repositories.Product;
using MeldeRo.Application.Repositories.ProductImage;
using MeldeRo.Application.Repositories.ProductVariant;
using MeldeRo.Application.Repositories.ProductVariantCombination;
using MeldeRo.Application.Repositories.Source;
using MeldeRo.Application.Repositories.Supplier;
using MeldeRo.Application.Repositories.Tax;
using MeldeRo.Domain.Entities;

namespace MeldeRo.Persistence.Services
{
    /// <summary>
    /// Keeps no state between calls beyond its injected dependencies. Every public method rebuilds
    /// its lookup maps from the database, and the dictionaries and lists the Upsert helpers extend
    /// belong to a single CreateAsync call, so nothing carries from one run into the next.
    /// </summary>
    public class ProductService : IProductService
    {
        /// <summary>
        /// Read and write repositories come in pairs per entity. Each change in this class is
        /// followed by its own _unitOfWork.SaveAsync call, except the quantity-zeroing pass at the
        /// end of CreateAsync, which saves once for all its changes.
        /// </summary>
        private readonly ILogger<ProductService> _logger;
        /// <summary>
        /// Store client, used for ListProductAsync by ImportAsync and SyncAsync, and for
        /// ImportProductAsync by ExportAsync.
        /// </summary>
        private readonly IDordaViaClient _dordaViaClient;
        private readonly IProductReadRepository _productReadRepository;
        private readonly IProductWriteRepository _productWriteRepository;
        private readonly IProductImageReadRepository _productImageReadRepository;
        private readonly IProductImageWriteRepository _productImageWriteRepository;
        private readonly IProductVariantReadRepository _productVariantReadRepository;
        private readonly IProductVariantWriteRepository _productVariantWriteRepository;
        private readonly IProductVariantCombinationReadRepository _productVariantCombinationReadRepository;
        private readonly IProductVariantCombinationWriteRepository _productVariantCombinationWriteRepository;
        private readonly ISourceReadRepository _sourceReadRepository;
        private readonly ITaxReadRepository _taxReadRepository;
        private readonly IManufacturerReadRepository _manufacturerReadRepository;
        private readonly IManufacturerWriteRepository _manufacturerWriteRepository;
        private readonly ISupplierReadRepository _supplierReadRepository;
        private readonly ISupplierWriteRepository _supplierWriteRepository;
        private readonly ICategoryReadRepository _categoryReadRepository;
        private readonly ICategoryWriteRepository _categoryWriteRepository;
        private readonly ICurrencyTypeReadRepository _currencyTypeReadRepository;
        private readonly IOptionGroupReadRepository _optionGroupReadRepository;
        private readonly IOptionGroupWriteRepository _optionGroupWriteRepository;
        private readonly IOptionValueReadRepository _optionValueReadRepository;
        private readonly IOptionValueWriteRepository _optionValueWriteRepository;
        /// <summary>
        /// Read only by ExportAsync, to total the ordered quantities per barcode for orders that
        /// have no ERP code yet.
        /// </summary>
        private readonly IOrderProductReadRepository _orderProductReadRepository;
        /// <summary>
        /// Shared by every write in the class; the order of SaveAsync calls decides which ids exist
        /// when the next row is built.
        /// </summary>
        private readonly IUnitOfWork _unitOfWork;

        /// <summary>
        /// Stores each dependency as given, with no checks, so a missing dependency shows up only
        /// when a method first uses it.
        /// </summary>
        public ProductService(ILogger<ProductService> logger, IDordaViaClient dordaViaClient, IProductReadRepository productReadRepository, IProductWriteRepository productWriteRepository, IProductImageReadRepository productImageReadRepository, IProductImageWriteRepository productImageWriteRepository, IProductVariantReadRepository productVariantReadRepository, IProductVariantWriteRepository productVariantWriteRepository, IProductVariantCombinationReadRepository productVariantCombinationReadRepository, IProductVariantCombinationWriteRepository productVariantCombinationWriteRepository, ISourceReadRepository sourceReadRepository, ITaxReadRepository taxReadRepository, IManufacturerReadRepository manufacturerReadRepository, IManufacturerWriteRepository manufacturerWriteRepository, ISupplierReadRepository supplierReadRepository, ISupplierWriteRepository supplierWriteRepository, ICategoryReadRepository categoryReadRepository, ICategoryWriteRepository categoryWriteRepository, ICurrencyTypeReadRepository currencyTypeReadRepository, IOptionGroupReadRepository optionGroupReadRepository, IOptionGroupWriteRepository optionGroupWriteRepository, IOptionValueReadRepository optionValueReadRepository, IOptionValueWriteRepository optionValueWriteRepository, IOrderProductReadRepository orderProductReadRepository, IUnitOfWork unitOfWork)
        {
            _logger = logger;
            _dordaViaClient = dordaViaClient;
            _productReadRepository = productReadRepository;
            _productWriteRepository = productWriteRepository;
            _productImageReadRepository = productImageReadRepository;
            _productImageWriteRepository = productImageWriteRepository;
            _productVariantReadRepository = productVariantReadRepository;
            _productVariantWriteRepository = productVariantWriteRepository;
            _productVariantCombinationReadRepository = productVariantCombinationReadRepository;
            _productVariantCombinationWriteRepository = productVariantCombinationWriteRepository;
            _sourceReadRepository = sourceReadRepository;
            _taxReadRepository = taxReadRepository;
            _manufacturerReadRepository = manufacturerReadRepository;
            _manufacturerWriteRepository = manufacturerWriteRepository;
            _supplierReadRepository = supplierReadRepository;
            _supplierWriteRepository = supplierWriteRepository;
            _categoryReadRepository = categoryReadRepository;
            _categoryWriteRepository = categoryWriteRepository;
            _currencyTypeReadRepository = currencyTypeReadRepository;
            _optionGroupReadRepository = optionGroupReadRepository;
            _optionGroupWriteRepository = optionGroupWriteRepository;
            _optionValueReadRepository = optionValueReadRepository;
            _optionValueWriteRepository = optionValueWriteRepository;
            _orderProductReadRepository = orderProductReadRepository;
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Mirrors the store's full product list locally. Each store product, image, variant and
        /// combination is matched to a local row by its DordaViaId and updated, or created when no
        /// match exists. Store reference ids are turned into local ids through maps built once
        /// before the loop. Nothing is deleted, and IsDirty is never touched, so a local edit still
        /// pending export is overwritten by the store values while its flag stays set.
        /// </summary>
        public async Task ImportAsync(CancellationToken cancellationToken = default)
        {
            // The one try covers the whole run. Any exception, including cancellation through
            // cancellationToken, reaches the catch at the end, is logged, and the method returns
            // normally. Rows saved before the failure stay saved, because each change is saved as
            // it is made.
            try
            {
                _logger.LogInformation("Urun senkronizasyonu baslatildi");

                var response = await _dordaViaClient.ListProductAsync(cancellationToken);
                // A failed call or a null Data list ends the run before any table is read. An
                // empty but non-null list passes, builds every map and logs zero counts.
                if (!response.Success || response.Data == null)
                {
                    _logger.LogWarning("Urunler alinamadi veya bos dondu");
                    return;
                }

                // The counters include both updated and created rows. The product figure in the
                // final log is the size of the response instead, so it also counts products
                // skipped for an unknown source.
                var imageCount = 0;
                var variantCount = 0;
                var combinationCount = 0;

                // Every lookup table is read in full once, before the loop, and the product,
                // image, variant and combination maps are then extended as new rows are created.
                // Memory use therefore grows with table size, not with the response.
                var sourceList = await _sourceReadRepository.GetAll(false).ToListAsync(cancellationToken);
                // Rows with DordaViaId 0 or null are left out of the maps, so they never match a
                // store record. Two local rows with the same store id make ToDictionary throw; the
                // outer catch logs it and the whole run stops before any product is written.
                var sourceMap = sourceList.Where(x => x.DordaViaId != 0).ToDictionary(x => x.DordaViaId, x => x);

                // Tax, like source, uses 0 to mean "no store id". The maps on the following lines
                // use a nullable DordaViaId instead, so only rows that have a value enter them.
                var taxList = await _taxReadRepository.GetAll(false).ToListAsync(cancellationToken);
                var taxMap = taxList.Where(x => x.DordaViaId != 0).ToDictionary(x => x.DordaViaId, x => x);

                var manufacturerList = await _manufacturerReadRepository.GetAll(false).ToListAsync(cancellationToken);
                var manufacturerMap = manufacturerList.Where(x => x.DordaViaId.HasValue).ToDictionary(x => x.DordaViaId!.Value, x => x);

                var supplierList = await _supplierReadRepository.GetAll(false).ToListAsync(cancellationToken);
                var supplierMap = supplierList.Where(x => x.DordaViaId.HasValue).ToDictionary(x => x.DordaViaId!.Value, x => x);

                var categoryList = await _categoryReadRepository.GetAll(false).ToListAsync(cancellationToken);
                var categoryMap = categoryList.Where(x => x.DordaViaId.HasValue).ToDictionary(x => x.DordaViaId!.Value, x => x);

                var currencyTypeList = await _currencyTypeReadRepository.GetAll(false).ToListAsync(cancellationToken);
                var currencyTypeMap = currencyTypeList.Where(x => x.DordaViaId != 0).ToDictionary(x => x.DordaViaId, x => x);

                // productMap also receives products created in this run, so a store id that
                // appears twice in one response updates the row inserted moments before instead of
                // inserting a second one.
                var productList = await _productReadRepository.GetAll(false).ToListAsync(cancellationToken);
                var productMap = productList.Where(x => x.DordaViaId.HasValue).ToDictionary(x => x.DordaViaId!.Value, x => x);

                var productImageList = await _productImageReadRepository.GetAll(false).ToListAsync(cancellationToken);
                var productImageMap = productImageList.Where(x => x.DordaViaId.HasValue).ToDictionary(x => x.DordaViaId!.Value, x => x);

                var productVariantList = await _productVariantReadRepository.GetAll(false).ToListAsync(cancellationToken);
                var productVariantMap = productVariantList.Where(x => x.DordaViaId.HasValue).ToDictionary(x => x.DordaViaId!.Value, x => x);

                // This map is only read here: ImportAsync never creates option values, so a
                // combination whose option value has no local row with that store id is logged and
                // skipped.
                var optionValueList = await _optionValueReadRepository.GetAll(false).ToListAsync(cancellationToken);
                var optionValueMap = optionValueList.Where(x => x.DordaViaId.HasValue).ToDictionary(x => x.DordaViaId!.Value, x => x);

                var productVariantCombinationList = await _productVariantCombinationReadRepository.GetAll(false).ToListAsync(cancellationToken);
                var combinationMap = productVariantCombinationList.Where(x => x.DordaViaId.HasValue).ToDictionary(x => x.DordaViaId!.Value, x => x);

                foreach (var item in response.Data)
                {
                    // A product whose source is unknown locally is skipped whole, together with
                    // its images, variants and combinations.
                    if (!sourceMap.TryGetValue(item.Source.Id, out var source))
                    {
                        _logger.LogWarning("Urun icin kaynak bulunamadi. DordaViaId: {DordaViaId}, Source DordaViaId: {SourceDordaViaId}", item.Id, item.Source.Id);
                        continue;
                    }

                    // Each optional reference follows the same rule. A null store reference, or a
                    // store id with no local row, leaves the local foreign key null. On update
                    // this clears a key that was set before: a product holding TaxId 4 whose store
                    // tax id is missing from taxMap ends up with TaxId null.
                    int? taxId = null;
                    if (item.Tax != null && taxMap.TryGetValue(item.Tax.Id, out var tax))
                    {
                        taxId = tax.Id;
                    }

                    int? manufacturerId = null;
                    if (item.Manufacturer != null && manufacturerMap.TryGetValue(item.Manufacturer.Id, out var manufacturer))
                    {
                        manufacturerId = manufacturer.Id;
                    }

                    int? supplierId = null;
                    if (item.Supplier != null && supplierMap.TryGetValue(item.Supplier.Id, out var supplier))
                    {
                        supplierId = supplier.Id;
                    }

                    int? categoryId = null;
                    if (item.Category != null && categoryMap.TryGetValue(item.Category.Id, out var category))
                    {
                        categoryId = category.Id;
                    }

                    int? currencyTypeId = null;
                    if (item.CurrencyType != null && currencyTypeMap.TryGetValue(item.CurrencyType.Id, out var currencyType))
                    {
                        currencyTypeId = currencyType.Id;
                    }

                    int productId;
                    // Update path. Every mapped field is overwritten with the store value, while
                    // DordaViaId stays as it is, since it is the key the match was made on.
                    if (productMap.TryGetValue(item.Id, out var existingProduct))
                    {
                        existingProduct.Name = item.Name;
                        existingProduct.Description = item.Description;
                        existingProduct.Model = item.Model;
                        existingProduct.Mpn = item.Mpn;
                        existingProduct.SourceId = source.Id;
                        existingProduct.IsActive = item.IsActive;
                        existingProduct.SortOrder = item.SortOrder;
                        existingProduct.TaxId = taxId;
                        existingProduct.ManufacturerId = manufacturerId;
                        existingProduct.SupplierId = supplierId;
                        existingProduct.CategoryId = categoryId;
                        existingProduct.CurrencyTypeId = currencyTypeId;
                        existingProduct.ProductTypeId = item.ProductTypeId;
                        existingProduct.ErpId = item.ErpId;
                        existingProduct.ErpName = item.ErpName;
                        _productWriteRepository.Update(existingProduct);
                        // Saved per product, so a failure on a later product keeps this one's
                        // changes.
                        await _unitOfWork.SaveAsync();
                        productId = existingProduct.Id;
                    }
                    else
                    {
                        // New product carrying the store id, so later imports and SyncAsync see it
                        // as already linked.
                        var newProduct = new MeldeRo.Domain.Entities.Product
                        {
                            DordaViaId = item.Id,
                            Name = item.Name,
                            Description = item.Description,
                            Model = item.Model,
                            Mpn = item.Mpn,
                            SourceId = source.Id,
                            IsActive = item.IsActive,
                            SortOrder = item.SortOrder,
                            TaxId = taxId,
                            ManufacturerId = manufacturerId,
                            SupplierId = supplierId,
                            CategoryId = categoryId,
                            CurrencyTypeId = currencyTypeId,
                            ProductTypeId = item.ProductTypeId,
                            ErpId = item.ErpId,
                            ErpName = item.ErpName
                        };
                        await _productWriteRepository.AddAsync(newProduct);
                        // The save comes before newProduct.Id is read, because that id becomes the
                        // ProductId of the images and variants handled next.
                        await _unitOfWork.SaveAsync();
                        productMap[item.Id] = newProduct;
                        productId = newProduct.Id;
                    }

                    if (item.ProductImages != null)
                    {
                        foreach (var imageItem in item.ProductImages)
                        {
                            // A matching image is reassigned to the current product even if it sat
                            // under a different local product before.
                            if (productImageMap.TryGetValue(imageItem.Id, out var existingImage))
                            {
                                existingImage.ProductId = productId;
                                existingImage.FileName = imageItem.FileName;
                                // Locale fields fall back to an empty string or 0 when the store
                                // sends null. The plain File fields are copied as they come.
                                existingImage.LocaleFileName = imageItem.LocaleFileName ?? string.Empty;
                                existingImage.FileSize = imageItem.FileSize;
                                existingImage.LocaleFileSize = imageItem.LocaleFileSize ?? 0;
                                existingImage.FilePath = imageItem.FilePath;
                                existingImage.LocaleFilePath = imageItem.LocaleFilePath ?? string.Empty;
                                existingImage.SortOrder = imageItem.SortOrder;
                                existingImage.IsCover = imageItem.IsCover;
                                _productImageWriteRepository.Update(existingImage);
                                await _unitOfWork.SaveAsync();
                            }
                            else
                            {
                                var newImage = new ProductImage
                                {
                                    DordaViaId = imageItem.Id,
                                    ProductId = productId,
                                    FileName = imageItem.FileName,
                                    LocaleFileName = imageItem.LocaleFileName ?? string.Empty,
                                    FileSize = imageItem.FileSize,
                                    LocaleFileSize = imageItem.LocaleFileSize ?? 0,
                                    FilePath = imageItem.FilePath,
                                    LocaleFilePath = imageItem.LocaleFilePath ?? string.Empty,
                                    SortOrder = imageItem.SortOrder,
                                    IsCover = imageItem.IsCover
                                };
                                await _productImageWriteRepository.AddAsync(newImage);
                                await _unitOfWork.SaveAsync();
                                // Recording the new image lets a repeated image id later in the
                                // response update this row instead of inserting another.
                                productImageMap[imageItem.Id] = newImage;
                            }

                            // Counted for updates and inserts alike.
                            imageCount++;
                        }
                    }

                    if (item.ProductVariants != null)
                    {
                        foreach (var variantItem in item.ProductVariants)
                        {
                            // A variant's source is resolved on its own, apart from its product's.
                            // A variant with an unknown source is skipped along with its
                            // combinations, while the product and its other variants are still
                            // handled.
                            if (!sourceMap.TryGetValue(variantItem.Source.Id, out var variantSource))
                            {
                                _logger.LogWarning("Varyant icin kaynak bulunamadi. DordaViaId: {DordaViaId}, Source DordaViaId: {SourceDordaViaId}", variantItem.Id, variantItem.Source.Id);
                                continue;
                            }

                            int variantId;
                            if (productVariantMap.TryGetValue(variantItem.Id, out var existingVariant))
                            {
                                // A variant matched by store id is moved under the current
                                // product, whatever product it belonged to before.
                                existingVariant.ProductId = productId;
                                existingVariant.SourceId = variantSource.Id;
                                existingVariant.Barcode = variantItem.Barcode;
                                existingVariant.StockCode = variantItem.StockCode;
                                existingVariant.IsActive = variantItem.IsActive;
                                existingVariant.SortOrder = variantItem.SortOrder;
                                existingVariant.WareHouseRackNumber = variantItem.WareHouseRackNumber;
                                // Stock is copied exactly as the store reports it. ExportAsync, by
                                // contrast, subtracts quantities from pending orders before
                                // sending.
                                existingVariant.Quantity = variantItem.Quantity;
                                existingVariant.PurchasePrice = variantItem.PurchasePrice;
                                existingVariant.Price1 = variantItem.Price1;
                                existingVariant.Price2 = variantItem.Price2;
                                existingVariant.Price3 = variantItem.Price3;
                                existingVariant.Price4 = variantItem.Price4;
                                existingVariant.ErpId = variantItem.ErpId;
                                existingVariant.ErpName = variantItem.ErpName;
                                _productVariantWriteRepository.Update(existingVariant);
                                await _unitOfWork.SaveAsync();
                                variantId = existingVariant.Id;
                            }
                            else
                            {
                                // New variant keyed by the store variant id; its ProductId comes
                                // from the product saved above.
                                var newVariant = new ProductVariant
                                {
                                    DordaViaId = variantItem.Id,
                                    ProductId = productId,
                                    SourceId = variantSource.Id,
                                    Barcode = variantItem.Barcode,
                                    StockCode = variantItem.StockCode,
                                    IsActive = variantItem.IsActive,
                                    SortOrder = variantItem.SortOrder,
                                    WareHouseRackNumber = variantItem.WareHouseRackNumber,
                                    Quantity = variantItem.Quantity,
                                    PurchasePrice = variantItem.PurchasePrice,
                                    Price1 = variantItem.Price1,
                                    Price2 = variantItem.Price2,
                                    Price3 = variantItem.Price3,
                                    Price4 = variantItem.Price4,
                                    ErpId = variantItem.ErpId,
                                    ErpName = variantItem.ErpName
                                };
                                await _productVariantWriteRepository.AddAsync(newVariant);
                                await _unitOfWork.SaveAsync();
                                // Keeps later occurrences of the same variant id on the update
                                // path.
                                productVariantMap[variantItem.Id] = newVariant;
                                variantId = newVariant.Id;
                            }

                            variantCount++;

                            // Variants without combinations are counted above and then leave the
                            // loop here.
                            if (variantItem.VariantCombinations == null || variantItem.VariantCombinations.Count == 0)
                            {
                                continue;
                            }

                            foreach (var combinationItem in variantItem.VariantCombinations)
                            {
                                // combinationItem.Id holds the option value's store id, while
                                // CombinationId holds the combination's own store id. The first
                                // resolves the local option value and the second keys the
                                // combination row.
                                if (!optionValueMap.TryGetValue(combinationItem.Id, out var optionValue))
                                {
                                    _logger.LogWarning("Kombinasyon icin OptionValue bulunamadi. OptionValue DordaViaId: {OptionValueDordaViaId}, CombinationId: {CombinationId}", combinationItem.Id, combinationItem.CombinationId);
                                    continue;
                                }

                                // An existing combination is repointed to the current variant and
                                // option value, so its local links always follow the latest
                                // response.
                                if (combinationMap.TryGetValue(combinationItem.CombinationId, out var existingComb))
                                {
                                    existingComb.ProductVariantId = variantId;
                                    existingComb.OptionValueId = optionValue.Id;
                                    _productVariantCombinationWriteRepository.Update(existingComb);
                                    await _unitOfWork.SaveAsync();
                                }
                                else
                                {
                                    // A new combination is stored with CombinationId as its
                                    // DordaViaId, which is the key ImportAsync and ExportAsync use
                                    // for it afterwards.
                                    var newComb = new ProductVariantCombination
                                    {
                                        DordaViaId = combinationItem.CombinationId,
                                        ProductVariantId = variantId,
                                        OptionValueId = optionValue.Id
                                    };
                                    await _productVariantCombinationWriteRepository.AddAsync(newComb);
                                    await _unitOfWork.SaveAsync();
                                    // Added to the map so a repeated CombinationId in this run
                                    // updates this row.
                                    combinationMap[combinationItem.CombinationId] = newComb;
                                }

                                // Counts only combinations whose option value was resolved.
                                combinationCount++;
                            }
                        }
                    }
                }

                // Logged only when the loop finishes; after an exception only the error is logged.
                _logger.LogInformation("Urun senkronizasyonu tamamlandi. Urun: {ProductCount}, Gorsel: {ImageCount}, Varyant: {VariantCount}, Kombinasyon: {CombinationCount}",
                    response.Data.Count, imageCount, variantCount, combinationCount);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Urun senkronizasyonunda hata olustu");
            }
        }

        /// <summary>
        /// Links local rows that have no DordaViaId, such as those CreateAsync creates, to the
        /// matching store records. For products, variants and combinations only DordaViaId is
        /// written; images also take the store file name, size and path. Rows with no match stay
        /// unlinked, so they remain export candidates.
        /// </summary>
        public async Task SyncAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                _logger.LogInformation("Urun DordaViaId esitleme (Sync) baslatildi");

                var response = await _dordaViaClient.ListProductAsync(cancellationToken);
                // Same early exit as ImportAsync: nothing is read or written when the store call
                // fails or returns null data.
                if (!response.Success || response.Data == null)
                {
                    _logger.LogWarning("DordaVia urun listesi alinamadi veya bos dondu");
                    return;
                }

                // These count only new links made in this run, not rows that were already linked.
                var productSyncCount = 0;
                var variantSyncCount = 0;
                var combinationSyncCount = 0;
                var imageSyncCount = 0;

                var productList = await _productReadRepository.GetAll(false).ToListAsync(cancellationToken);
                // Products with a blank model are never matched by model. When several unlinked
                // products share a model, only the first in each group can be linked, and model
                // strings are compared exactly, including case.
                var unsyncedProductByModel = productList.Where(x => !x.DordaViaId.HasValue && !string.IsNullOrWhiteSpace(x.Model))
                                                        .GroupBy(x => x.Model)
                                                        .ToDictionary(g => g.Key, g => g.First());

                // Already linked products. New links are added as they are made so later checks
                // see them.
                var productByDordaViaId = productList.Where(x => x.DordaViaId.HasValue).ToDictionary(x => x.DordaViaId!.Value, x => x);

                var productVariantList = await _productVariantReadRepository.GetAll(false).ToListAsync(cancellationToken);
                // Unlinked variants still open for matching. A variant leaves this list once it is
                // linked, so it cannot be linked twice.
                var unsyncedVariants = productVariantList.Where(x => !x.DordaViaId.HasValue).ToList();
                var variantByDordaViaId = productVariantList.Where(x => x.DordaViaId.HasValue).ToDictionary(x => x.DordaViaId!.Value, x => x);

                var optionValueList = await _optionValueReadRepository.GetAll(false).ToListAsync(cancellationToken);
                var optionValueByDordaViaId = optionValueList.Where(x => x.DordaViaId.HasValue).ToDictionary(x => x.DordaViaId!.Value, x => x);

                var productVariantCombinationList = await _productVariantCombinationReadRepository.GetAll(false).ToListAsync(cancellationToken);
                // Unlinked combinations, used the same way as the variant list above.
                var unsyncedCombinations = productVariantCombinationList.Where(x => !x.DordaViaId.HasValue).ToList();

                var productImageList = await _productImageReadRepository.GetAll(false).ToListAsync(cancellationToken);
                // Unlinked images. The objects are shared with productImageList, so an image
                // linked in this run also counts as linked in the Any check further down.
                var unsyncedImages = productImageList.Where(x => !x.DordaViaId.HasValue).ToList();

                foreach (var item in response.Data)
                {
                    // The local product whose variants and images are examined; it stays null when
                    // there is neither a model match nor an existing link.
                    Product? localProduct = null;

                    // Model Sync; a store product already linked to a local product is not
                    // linked to a second one.
                    if (!string.IsNullOrWhiteSpace(item.Model) && !productByDordaViaId.ContainsKey(item.Id) && unsyncedProductByModel.TryGetValue(item.Model, out var foundProduct))
                    {
                        // Only DordaViaId is written. The local product's other fields keep their
                        // local values.
                        foundProduct.DordaViaId = item.Id;
                        _productWriteRepository.Update(foundProduct);
                        await _unitOfWork.SaveAsync();
                        // Registering the link and removing the model entry stops a second store
                        // product with the same model from taking this local product.
                        productByDordaViaId[item.Id] = foundProduct;
                        unsyncedProductByModel.Remove(item.Model);
                        productSyncCount++;
                        localProduct = foundProduct;
                    }
                    else
                    {
                        // Covers store products that were already linked, and those with no model
                        // match, which leaves localProduct null.
                        productByDordaViaId.TryGetValue(item.Id, out localProduct);
                    }

                    // With no local product, its variants and images cannot be matched, because
                    // every later match is limited to that product's rows.
                    if (localProduct == null) continue;

                    // Variant Sync
                    if (item.ProductVariants != null)
                    {
                        foreach (var variantItem in item.ProductVariants)
                        {
                            ProductVariant? localVariant = null;
                            // Barcode is tried first and stock code second, both only among
                            // unlinked variants of this local product. A store variant with a
                            // blank barcode and stock code "S1" matches the first unlinked variant
                            // of that product with stock code "S1".
                            if (!string.IsNullOrWhiteSpace(variantItem.Barcode))
                            {
                                localVariant = unsyncedVariants.FirstOrDefault(x => x.ProductId == localProduct.Id && x.Barcode == variantItem.Barcode);
                            }
                            if (localVariant == null && !string.IsNullOrWhiteSpace(variantItem.StockCode))
                            {
                                localVariant = unsyncedVariants.FirstOrDefault(x => x.ProductId == localProduct.Id && x.StockCode == variantItem.StockCode);
                            }

                            // A link is made only when the store variant id is not yet used
                            // locally. Otherwise the else branch replaces any candidate found
                            // above with the variant already holding that id, which may be null.
                            if (localVariant != null && !variantByDordaViaId.ContainsKey(variantItem.Id))
                            {
                                localVariant.DordaViaId = variantItem.Id;
                                _productVariantWriteRepository.Update(localVariant);
                                await _unitOfWork.SaveAsync();
                                variantByDordaViaId[variantItem.Id] = localVariant;
                                unsyncedVariants.Remove(localVariant);
                                variantSyncCount++;
                            }
                            else
                            {
                                // Here localVariant ends up as the variant already linked to this
                                // store id, if any, so combinations can still be linked under it.
                                variantByDordaViaId.TryGetValue(variantItem.Id, out localVariant);
                            }

                            // Combination Sync
                            if (localVariant != null && variantItem.VariantCombinations != null)
                            {
                                // Combinations are handled only for a resolved variant. Each store
                                // combination needs its option value to carry a store id already.
                                foreach (var combinationItem in variantItem.VariantCombinations)
                                {
                                    if (optionValueByDordaViaId.TryGetValue(combinationItem.Id, out var optionValue))
                                    {
                                        // Picks the unlinked combination of this variant with the
                                        // same option value. The Any check skips store combination
                                        // ids already held by any local combination; since the
                                        // list objects are updated in place, links made earlier in
                                        // this run count too.
                                        var localCombination = unsyncedCombinations.FirstOrDefault(x => x.ProductVariantId == localVariant.Id && x.OptionValueId == optionValue.Id);
                                        if (localCombination != null && !productVariantCombinationList.Any(x => x.DordaViaId == combinationItem.CombinationId))
                                        {
                                            localCombination.DordaViaId = combinationItem.CombinationId;
                                            _productVariantCombinationWriteRepository.Update(localCombination);
                                            await _unitOfWork.SaveAsync();
                                            unsyncedCombinations.Remove(localCombination);
                                            combinationSyncCount++;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Image Sync
                    if (item.ProductImages != null)
                    {
                        // Images are matched only among unlinked images of the same local product.
                        foreach (var imageItem in item.ProductImages)
                        {
                            // A store image already linked to a local image is not linked to a second one.
                            if (productImageList.Any(x => x.DordaViaId == imageItem.Id))
                                continue;

                            // First try: locale name or locale size equal to the store's locale
                            // values. Either equality alone is enough, so a local image with
                            // LocaleFileSize 2048 matches a store image with LocaleFileSize 2048
                            // even when the names differ.
                            var image = unsyncedImages.FirstOrDefault(x => x.ProductId == localProduct.Id && (x.LocaleFileName == imageItem.LocaleFileName || x.LocaleFileSize == imageItem.LocaleFileSize));

                            // Fallback, used only when the first try finds nothing: the local
                            // locale name or size is compared with the store's plain FileName and
                            // FileSize.
                            var imageByName = unsyncedImages.FirstOrDefault(x => x.ProductId == localProduct.Id && (x.LocaleFileName == imageItem.FileName || x.LocaleFileSize == imageItem.FileSize));

                            if (image != null)
                            {
                                // The store's file name, size and path are copied over together
                                // with the id, while the local locale fields are kept.
                                image.FileName = imageItem.FileName;
                                image.FileSize = imageItem.FileSize;
                                image.FilePath = imageItem.FilePath;
                                image.DordaViaId = imageItem.Id;
                                _productImageWriteRepository.Update(image);
                                unsyncedImages.Remove(image);
                            }
                            else if (imageByName != null)
                            {
                                imageByName.FileName = imageItem.FileName;
                                imageByName.FileSize = imageItem.FileSize;
                                imageByName.FilePath = imageItem.FilePath;
                                imageByName.DordaViaId = imageItem.Id;
                                _productImageWriteRepository.Update(imageByName);
                                unsyncedImages.Remove(imageByName);
                            }
                            else
                            {
                                // No match: nothing is saved and the image is not counted.
                                continue;
                            }

                            // One save covers whichever branch linked the image.
                            await _unitOfWork.SaveAsync();
                            imageSyncCount++;
                        }
                    }
                }

                // Counts new links only; rows that were already linked do not appear.
                _logger.LogInformation("Urun Sync tamamlandi. Product: {ProductCount}, Variant: {VariantCount}, Combination: {CombinationCount}, Image: {ImageCount}", 
                    productSyncCount, variantSyncCount, combinationSyncCount, imageSyncCount);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Urun Sync sirasinda hata olustu");
            }
        }

        /// <summary>
        /// Sends each export candidate to the store as its own request, with variants and their
        /// option values translated to store ids. On success it writes the returned product,
        /// variant and combination ids back and clears IsDirty. A product whose send fails stays a
        /// candidate for the next run.
        /// </summary>
        public async Task ExportAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                _logger.LogInformation("Urun export baslatildi");

                // Export candidates are products that were changed locally or were never sent (no
                // DordaViaId). A successful export clears the first and fills the second, so each
                // product leaves this set after one successful send.
                var products = await _productReadRepository.GetWhere(
                    x => x.IsDirty == true || x.DordaViaId == null,
                    true
                ).ToListAsync(cancellationToken);

                // Returns before any reference table is loaded when nothing needs sending.
                if (products.Count == 0)
                {
                    _logger.LogInformation("Export edilecek urun bulunamadi");
                    return;
                }

                var exportedCount = 0;

                // The maps here are keyed by local Id, the reverse of ImportAsync, because each
                // local foreign key has to be turned into a store id.
                var sourceList = await _sourceReadRepository.GetAll(false).ToListAsync(cancellationToken);
                var sourceMap = sourceList.ToDictionary(x => x.Id, x => x);

                var taxList = await _taxReadRepository.GetAll(false).ToListAsync(cancellationToken);
                var taxMap = taxList.ToDictionary(x => x.Id, x => x);

                var manufacturerList = await _manufacturerReadRepository.GetAll(false).ToListAsync(cancellationToken);
                var manufacturerMap = manufacturerList.ToDictionary(x => x.Id, x => x);

                var supplierList = await _supplierReadRepository.GetAll(false).ToListAsync(cancellationToken);
                var supplierMap = supplierList.ToDictionary(x => x.Id, x => x);

                var categoryList = await _categoryReadRepository.GetAll(false).ToListAsync(cancellationToken);
                var categoryMap = categoryList.ToDictionary(x => x.Id, x => x);

                var currencyTypeList = await _currencyTypeReadRepository.GetAll(false).ToListAsync(cancellationToken);
                var currencyTypeMap = currencyTypeList.ToDictionary(x => x.Id, x => x);

                var optionValueList = await _optionValueReadRepository.GetAll(false).ToListAsync(cancellationToken);
                var optionValueMap = optionValueList.ToDictionary(x => x.Id, x => x);
                // Used only when reading the response, to find the local option value behind each
                // returned combination.
                var optionValueByDordaViaId = optionValueMap.Values.Where(x => x.DordaViaId.HasValue).ToDictionary(x => x.DordaViaId!.Value, x => x);

                var variantList = await _productVariantReadRepository.GetAll(false).ToListAsync(cancellationToken);
                // All variants are grouped by product, inactive ones included; each is sent with
                // its IsActive value.
                var variantsByProduct = variantList.GroupBy(x => x.ProductId).ToDictionary(g => g.Key, g => g.ToList());

                var combinationList = await _productVariantCombinationReadRepository.GetAll(false).ToListAsync(cancellationToken);
                // Combinations grouped by variant, used to collect each variant's option value
                // store ids.
                var combinationsByVariant = combinationList.GroupBy(x => x.ProductVariantId).ToDictionary(g => g.Key, g => g.ToList());

                // Siparisler uzerinden export edilmemis urunlerin toplam siparis adetini hesapla (erp kodu null olanlar)
                var undistributedSalesQuantities = await _orderProductReadRepository.GetWhere(op => op.Order.ErpCode == null || op.Order.ErpCode == "", true)
                    .GroupBy(op => op.Barcode)
                    .Select(g => new { Barcode = g.Key, Total = g.Sum(op => op.Quantity) })
                    .ToDictionaryAsync(x => x.Barcode, x => x.Total, cancellationToken);

                // Products are sent one at a time, so a failure on one does not stop the rest.
                foreach (var product in products)
                {
                    // Any exception for this product, from building the request to writing the ids
                    // back, is logged with the product id and the loop moves on.
                    try
                    {
                        // A source with DordaViaId 0 counts as unmapped, the same rule ImportAsync
                        // uses when it builds its source map. Without a store source id the
                        // product cannot be sent, and it stays dirty.
                        if (!sourceMap.TryGetValue(product.SourceId, out var source) || source.DordaViaId == 0)
                        {
                            _logger.LogWarning("Urun icin Source DordaViaId bulunamadi. ProductId: {ProductId}", product.Id);
                            continue;
                        }

                        // Any reference that is unset or missing locally is sent as null. A
                        // reference whose entity has no store id is sent as that entity's
                        // DordaViaId, which is 0 for tax and currency and null for the others.
                        int? taxRateId = null;
                        if (product.TaxId.HasValue && taxMap.TryGetValue(product.TaxId.Value, out var tax))
                            taxRateId = tax.DordaViaId;

                        int? manufacturerDordaViaId = null;
                        if (product.ManufacturerId.HasValue && manufacturerMap.TryGetValue(product.ManufacturerId.Value, out var manufacturer))
                            manufacturerDordaViaId = manufacturer.DordaViaId;

                        int? supplierDordaViaId = null;
                        if (product.SupplierId.HasValue && supplierMap.TryGetValue(product.SupplierId.Value, out var supplier))
                            supplierDordaViaId = supplier.DordaViaId;

                        int? categoryDordaViaId = null;
                        if (product.CategoryId.HasValue && categoryMap.TryGetValue(product.CategoryId.Value, out var category))
                            categoryDordaViaId = category.DordaViaId;

                        int? currencyTypeDordaViaId = null;
                        if (product.CurrencyTypeId.HasValue && currencyTypeMap.TryGetValue(product.CurrencyTypeId.Value, out var currencyType))
                            currencyTypeDordaViaId = currencyType.DordaViaId;

                        // A product with no variants is sent with an empty variant list.
                        var variants = variantsByProduct.TryGetValue(product.Id, out var prodVariants) ? prodVariants : new List<ProductVariant>();
                        var variantModels = new List<ImportProductVariantModel>();
                        
                        foreach (var variant in variants)
                        {
                            // The ids sent per variant are the store ids of its option values, not
                            // of the combinations. Option values without a store id are dropped:
                            // option values with store ids 12 and none send [12].
                            var combList = combinationsByVariant.TryGetValue(variant.Id, out var varComs) ? varComs : new List<ProductVariantCombination>();
                            var combinationIds = new List<int>();
                            foreach (var comb in combList)
                            {
                                if (optionValueMap.TryGetValue(comb.OptionValueId, out var ov) && ov.DordaViaId.HasValue)
                                {
                                    combinationIds.Add(ov.DordaViaId.Value);
                                }
                            }

                            // Pending sales are subtracted from the stored quantity, and only the
                            // value sent changes, never the local Quantity. Quantity 10 with 3
                            // units on orders that have no ERP code sends 7; with 12 units pending
                            // the result is below zero and 0 is sent. The total covers every such
                            // order line with that barcode.
                            undistributedSalesQuantities.TryGetValue(variant.Barcode ?? string.Empty, out var undistributedSales);
                            var qty = variant.Quantity - undistributedSales;
                            if (qty < 0) qty = 0;

                            // A variant never sent goes out with ProductVariantId 0. An empty
                            // combination list is sent as null rather than as an empty list.
                            variantModels.Add(new ImportProductVariantModel
                            {
                                ProductVariantId = variant.DordaViaId ?? 0,
                                Barcode = variant.Barcode,
                                StockCode = variant.StockCode,
                                IsActive = variant.IsActive,
                                SortOrder = variant.SortOrder,
                                WareHouseRackNumber = variant.WareHouseRackNumber,
                                Quantity = qty,
                                PurchasePrice = variant.PurchasePrice,
                                Price1 = variant.Price1,
                                Price2 = variant.Price2,
                                Price3 = variant.Price3,
                                Price4 = variant.Price4,
                                ProductVariantCombinations = combinationIds.Count > 0 ? combinationIds : null
                            });
                        }

                        // A never-sent product goes out with Id 0. SourceId is always non-zero
                        // here because of the source check above. ErpId and ErpName are not part
                        // of this model.
                        var productModel = new ImportProductModel
                        {
                            Id = product.DordaViaId ?? 0,
                            Name = product.Name,
                            Description = product.Description,
                            Model = product.Model,
                            Mpn = product.Mpn,
                            SourceId = source.DordaViaId,
                            IsActive = product.IsActive,
                            SortOrder = product.SortOrder,
                            TaxId = taxRateId,
                            ManufacturerId = manufacturerDordaViaId,
                            SupplierId = supplierDordaViaId,
                            CategoryId = categoryDordaViaId,
                            CurrencyTypeId = currencyTypeDordaViaId,
                            ProductTypeId = product.ProductTypeId,
                            Variants = variantModels
                        };

                        // Each request carries exactly one product, which is why only the first
                        // response item is read below.
                        var request = new MeldeRo.Application.DTOs.Product.ImportProduct.Request.ImportProductRequest
                        {
                            ProductList = new List<MeldeRo.Application.DTOs.Product.ImportProduct.Model.ImportProductModel>
                            {
                                productModel
                            }
                        };

                        var apiResponse = await _dordaViaClient.ImportProductAsync(request, cancellationToken);

                        // Success needs a non-empty Data list. Anything else only logs a warning,
                        // leaving IsDirty and DordaViaId unchanged.
                        if (apiResponse.Success && apiResponse.Data != null && apiResponse.Data.Count > 0)
                        {
                            var responseProduct = apiResponse.Data.First();

                            // The product is saved before its variants, so an exception while
                            // linking variants leaves the product already holding its store id and
                            // no longer dirty.
                            product.DordaViaId = responseProduct.Id;
                            product.IsDirty = false;
                            _productWriteRepository.Update(product);
                            await _unitOfWork.SaveAsync();

                            if (responseProduct.ProductVariants != null)
                            {
                                foreach (var responseVariant in responseProduct.ProductVariants)
                                {
                                    // Returned variants are matched to local ones by barcode, the
                                    // first match winning. Local variants not matched keep their
                                    // IsDirty flag and their DordaViaId.
                                    var localVariant = variants.FirstOrDefault(v => v.Barcode == responseVariant.Barcode);
                                    if (localVariant != null)
                                    {
                                        localVariant.DordaViaId = responseVariant.Id;
                                        localVariant.IsDirty = false;
                                        _productVariantWriteRepository.Update(localVariant);
                                        await _unitOfWork.SaveAsync();

                                        if (responseVariant.VariantCombinations != null)
                                        {
                                            foreach (var responseComb in responseVariant.VariantCombinations)
                                            {
                                                // responseComb.Id is the option value's store id.
                                                // Only the first combination of this variant with
                                                // that option value that still lacks a store id is
                                                // linked; the in-place update keeps it from being
                                                // linked again.
                                                if (optionValueByDordaViaId.TryGetValue(responseComb.Id, out var optionValue))
                                                {
                                                    var localComb = combinationList.FirstOrDefault(x => x.ProductVariantId == localVariant.Id && x.OptionValueId == optionValue.Id && !x.DordaViaId.HasValue);
                                                    if (localComb != null)
                                                    {
                                                        localComb.DordaViaId = responseComb.CombinationId;
                                                        _productVariantCombinationWriteRepository.Update(localComb);
                                                        await _unitOfWork.SaveAsync();
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Counts only products the store accepted.
                            exportedCount++;
                            _logger.LogInformation("Urun export edildi. ProductId: {ProductId}, DordaViaId: {DordaViaId}", product.Id, responseProduct.Id);
                        }
                        else
                        {
                            // The product stays a candidate, so the next ExportAsync run tries it
                            // again.
                            _logger.LogWarning("Urun export basarisiz. ProductId: {ProductId}", product.Id);
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "Urun export sirasinda hata. ProductId: {ProductId}", product.Id);
                    }
                }

                // Products that were skipped or failed are not in the total; their warnings or
                // errors are logged above.
                _logger.LogInformation("Urun export tamamlandi. Toplam: {Count}", exportedCount);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Urun export sirasinda genel hata olustu");
            }
        }

        /// <summary>
        /// Applies ERP rows for one source. Each row describes one variant: Model identifies its
        /// product and Barcode the variant, both looked up across all sources. References such as
        /// option values, categories, manufacturers and suppliers are found or created by name.
        /// Changed or new rows set IsDirty so ExportAsync sends them. Afterwards, variants of this
        /// source whose barcode is missing from the list have their stock set to 0.
        /// </summary>
        public async Task CreateAsync(List<ErpProduct> products, int sourceDordaViaId, CancellationToken cancellationToken = default)
        {
            try
            {
                // A null products list throws here and is caught by the catch at the end, so
                // nothing is written.
                _logger.LogInformation("CreateAsync baslatildi. {Count} urun alindi", products.Count);

                // The source is found by its store id. If it is unknown, the run ends with nothing
                // written, the zeroing step included.
                var source = await _sourceReadRepository.GetSingleAsync(x => x.DordaViaId == sourceDordaViaId);
                if (source == null)
                {
                    _logger.LogWarning("Source bulunamadi. DordaViaId: {DordaViaId}", sourceDordaViaId);
                    return;
                }

                var sourceId = source.Id;
                // productCount and variantCount count new rows only; updated rows are not counted.
                var productCount = 0;
                var variantCount = 0;
                var skippedCount = 0;

                // Tum referanslari pre-load et
                var currencyTypeList = await _currencyTypeReadRepository.GetAll(false).ToListAsync(cancellationToken);
                // ToDictionary throws on a duplicate currency code, which ends the run before any
                // row is processed. Codes match exactly, including case.
                var currencyTypeByCode = currencyTypeList
                    .Where(x => !string.IsNullOrWhiteSpace(x.Code))
                    .ToDictionary(x => x.Code, x => x);

                var taxList = await _taxReadRepository.GetAll(false).ToListAsync(cancellationToken);
                // Keyed by Rate as a decimal, and decimal equality ignores trailing zeros, so
                // input "18" and a stored rate of 18.00 match. A duplicate rate throws and ends
                // the run, as for currency.
                var taxByRate = taxList.ToDictionary(x => x.Rate, x => x);

                var productList = await _productReadRepository.GetAll(false).ToListAsync(cancellationToken);
                // Products with a blank model are left out; for a repeated model the first row
                // wins.
                var productByModel = productList.Where(x => !string.IsNullOrWhiteSpace(x.Model))
                                                 .GroupBy(x => x.Model)
                                                 .ToDictionary(g => g.Key, g => g.First());

                var variantList = await _productVariantReadRepository.GetAll(false).ToListAsync(cancellationToken);
                // Variants are keyed by barcode across every source and product, so a barcode
                // already in use under another model is reused and moved below.
                var variantByBarcode = variantList.Where(x => !string.IsNullOrWhiteSpace(x.Barcode))
                                                  .GroupBy(x => x.Barcode)
                                                  .ToDictionary(g => g.Key, g => g.First());
                // Kept as a list and extended with each new combination, so repeated rows in this
                // run do not insert the same pair twice.
                var allCombinations = await _productVariantCombinationReadRepository.GetAll(false).ToListAsync(cancellationToken);

                var optionGroupList = await _optionGroupReadRepository.GetAll(false).ToListAsync(cancellationToken);
                // Option groups are matched by name alone, across sources; the helper adds new
                // groups to this dictionary.
                var optionGroupByName = optionGroupList.GroupBy(x => x.Name).ToDictionary(g => g.Key, g => g.First());
                // Searched by name together with option group inside UpsertOptionValueAsync, which
                // appends new values.
                var allOptionValues = await _optionValueReadRepository.GetAll(false).ToListAsync(cancellationToken);

                // Searched by name together with parent inside UpsertCategoryAsync, which appends
                // new categories.
                var allCategories = await _categoryReadRepository.GetAll(false).ToListAsync(cancellationToken);

                var manufacturerList = await _manufacturerReadRepository.GetAll(false).ToListAsync(cancellationToken);
                // Manufacturers and suppliers are keyed by name, the first of any duplicates
                // winning.
                var manufacturerByName = manufacturerList.GroupBy(x => x.Name).ToDictionary(g => g.Key, g => g.First());

                var supplierList = await _supplierReadRepository.GetAll(false).ToListAsync(cancellationToken);
                var supplierByName = supplierList.GroupBy(x => x.Name).ToDictionary(g => g.Key, g => g.First());

                foreach (var erp in products)
                {
                    // Model, product name, barcode and stock code are all required. A row missing
                    // any of them is skipped and counted, yet a non-blank barcode on a skipped row
                    // still counts as present for the zeroing step.
                    if (string.IsNullOrWhiteSpace(erp.Model))
                    {
                        _logger.LogWarning("Model bos, atlanıyor. Barcode: {Barcode}", erp.Barcode);
                        skippedCount++;
                        continue;
                    }

                    if (string.IsNullOrWhiteSpace(erp.ProductName))
                    {
                        _logger.LogWarning("ProductName bos, atlanıyor. Model: {Model}", erp.Model);
                        skippedCount++;
                        continue;
                    }

                    if (string.IsNullOrWhiteSpace(erp.Barcode))
                    {
                        _logger.LogWarning("Barcode bos, atlanıyor. Model: {Model}", erp.Model);
                        skippedCount++;
                        continue;
                    }

                    if (string.IsNullOrWhiteSpace(erp.StockCode))
                    {
                        _logger.LogWarning("StockCode bos, atlanıyor. Model: {Model}", erp.Model);
                        skippedCount++;
                        continue;
                    }

                    // Negative stock is stored as 0: -5 becomes 0.
                    var quantity = erp.Quantity < 0 ? 0 : erp.Quantity;
                    // A null or negative price becomes 0: null and -1.5 both give 0, while 12.9
                    // stays 12.9.
                    var purchasePrice = (erp.PurchasePrice != null && erp.PurchasePrice >= 0) ? erp.PurchasePrice!.Value : 0;
                    var price1 = (erp.Price1 != null && erp.Price1 >= 0) ? erp.Price1!.Value : 0;
                    var price2 = (erp.Price2 != null && erp.Price2 >= 0) ? erp.Price2!.Value : 0;
                    var price3 = (erp.Price3 != null && erp.Price3 >= 0) ? erp.Price3!.Value : 0;
                    var price4 = (erp.Price4 != null && erp.Price4 >= 0) ? erp.Price4!.Value : 0;

                    // CurrencyType resolve
                    int? currencyTypeId = null;
                    // An unknown or blank currency code leaves the id null, which on an existing
                    // product clears its currency.
                    if (!string.IsNullOrWhiteSpace(erp.CurrencyCode) && currencyTypeByCode.TryGetValue(erp.CurrencyCode, out var ct))
                        currencyTypeId = ct.Id;

                    // Tax resolve
                    int? taxId = null;
                    // "%18" becomes "18" and then 18. decimal.TryParse uses the current culture
                    // here, so the decimal separator in values such as "18.5" follows the process
                    // settings. A value that does not parse, or a rate with no tax row, leaves
                    // TaxId null.
                    var taxStr = erp.Tax?.Replace("%", "").Trim();
                    if (!string.IsNullOrWhiteSpace(taxStr) && decimal.TryParse(taxStr, out var taxRate) && taxByRate.TryGetValue(taxRate, out var tax))
                        taxId = tax.Id;

                    // OptionGroup + OptionValue upsert
                    int? optionValue1Id = null;
                    // A group is needed before a value: a row with a value text but no group name
                    // resolves no option value.
                    if (!string.IsNullOrWhiteSpace(erp.OptionGroup1Name))
                    {
                        // The group's ERP code travels with its name, and the helper fills in
                        // ErpId only when that code is not blank.
                        var og = await UpsertOptionGroupAsync(erp.OptionGroup1Code, erp.OptionGroup1Name, sourceId, optionGroupByName);
                        if (og != null && !string.IsNullOrWhiteSpace(erp.OptionValue1Text))
                        {
                            var ov = await UpsertOptionValueAsync(erp.OptionValue1Code, erp.OptionValue1Text, og.Id, sourceId, allOptionValues);
                            optionValue1Id = ov?.Id;
                        }
                    }

                    // The second option pair follows the same rules as the first.
                    int? optionValue2Id = null;
                    if (!string.IsNullOrWhiteSpace(erp.OptionGroup2Name))
                    {
                        var og = await UpsertOptionGroupAsync(erp.OptionGroup2Code, erp.OptionGroup2Name, sourceId, optionGroupByName);
                        if (og != null && !string.IsNullOrWhiteSpace(erp.OptionValue2Text))
                        {
                            var ov = await UpsertOptionValueAsync(erp.OptionValue2Code, erp.OptionValue2Text, og.Id, sourceId, allOptionValues);
                            optionValue2Id = ov?.Id;
                        }
                    }

                    // Category chain upsert
                    int? categoryId = null;
                    // Categories form a chain: level 1 sits at the root and each further level
                    // under the one before, and a level is used only if every lower level has
                    // text. Texts "A", "", "C" give category A, since level 3 also needs level 2.
                    if (!string.IsNullOrWhiteSpace(erp.Category1Text))
                        categoryId = (await UpsertCategoryAsync(erp.Category1Code, erp.Category1Text, null, sourceId, allCategories))?.Id;
                    if (!string.IsNullOrWhiteSpace(erp.Category2Text) && categoryId != null)
                        categoryId = (await UpsertCategoryAsync(erp.Category2Code, erp.Category2Text, categoryId, sourceId, allCategories))?.Id;
                    if (!string.IsNullOrWhiteSpace(erp.Category3Text) && !string.IsNullOrWhiteSpace(erp.Category2Text) && categoryId != null)
                        categoryId = (await UpsertCategoryAsync(erp.Category3Code, erp.Category3Text, categoryId, sourceId, allCategories))?.Id;
                    if (!string.IsNullOrWhiteSpace(erp.Category4Text) && !string.IsNullOrWhiteSpace(erp.Category3Text) && !string.IsNullOrWhiteSpace(erp.Category2Text) && categoryId != null)
                    {
                        var ct4 = await UpsertCategoryAsync(erp.Category4Code, erp.Category4Text, categoryId, sourceId, allCategories);
                        categoryId = ct4?.Id;
                    }

                    // Manufacturer upsert
                    int? manufacturerId = null;
                    // Blank manufacturer text leaves the id null, clearing it on an existing
                    // product.
                    if (!string.IsNullOrWhiteSpace(erp.ManufacturerText))
                    {
                        var m = await UpsertManufacturerAsync(erp.ManufacturerCode, erp.ManufacturerText, sourceId, manufacturerByName);
                        manufacturerId = m?.Id;
                    }

                    // Supplier upsert
                    int? supplierId = null;
                    // Supplier follows the same rule as manufacturer.
                    if (!string.IsNullOrWhiteSpace(erp.SupplierText))
                    {
                        var s = await UpsertSupplierAsync(erp.SupplierCode, erp.SupplierText, sourceId, supplierByName);
                        supplierId = s?.Id;
                    }

                    // Product (Model bazli)
                    productByModel.TryGetValue(erp.Model, out var existingProduct);
                    int productId;
                    // Update path for a product whose model already exists locally, from an
                    // earlier run or from an earlier row in this list.
                    if (existingProduct != null)
                    {
                        // Type 2 when the row resolved at least one option value, otherwise type
                        // 1.
                        var productTypeId = (optionValue1Id.HasValue || optionValue2Id.HasValue) ? 2 : 1;
                        // IsDirty is set when any synced field differs or the product was
                        // inactive. Model is the lookup key and is not compared. The flag is only
                        // ever set here; ExportAsync is what clears it.
                        if (existingProduct.Name != erp.ProductName ||
                            existingProduct.Description != erp.ProductDescription ||
                            existingProduct.Mpn != erp.Mpn ||
                            existingProduct.SourceId != sourceId ||
                            existingProduct.TaxId != taxId ||
                            existingProduct.ManufacturerId != manufacturerId ||
                            existingProduct.SupplierId != supplierId ||
                            existingProduct.CategoryId != categoryId ||
                            existingProduct.CurrencyTypeId != currencyTypeId ||
                            !existingProduct.IsActive ||
                            existingProduct.ProductTypeId != productTypeId)
                        {
                            existingProduct.IsDirty = true;
                        }

                        // Fields are overwritten whether or not they changed, and the product is
                        // made active again.
                        existingProduct.Name = erp.ProductName;
                        existingProduct.Description = erp.ProductDescription;
                        existingProduct.Mpn = erp.Mpn;
                        existingProduct.SourceId = sourceId;
                        existingProduct.TaxId = taxId;
                        existingProduct.ManufacturerId = manufacturerId;
                        existingProduct.SupplierId = supplierId;
                        existingProduct.CategoryId = categoryId;
                        existingProduct.CurrencyTypeId = currencyTypeId;
                        existingProduct.IsActive = true;
                        existingProduct.ProductTypeId = productTypeId;
                        _productWriteRepository.Update(existingProduct);
                        await _unitOfWork.SaveAsync();
                        productId = existingProduct.Id;
                    }
                    else
                    {
                        // A new product has no DordaViaId, which already makes it an export
                        // candidate without setting IsDirty.
                        var newProduct = new MeldeRo.Domain.Entities.Product
                        {
                            Name = erp.ProductName,
                            Description = erp.ProductDescription,
                            Model = erp.Model,
                            Mpn = erp.Mpn,
                            SourceId = sourceId,
                            TaxId = taxId,
                            ManufacturerId = manufacturerId,
                            SupplierId = supplierId,
                            CategoryId = categoryId,
                            CurrencyTypeId = currencyTypeId,
                            IsActive = true,
                            ProductTypeId = (optionValue1Id.HasValue || optionValue2Id.HasValue) ? 2 : 1
                        };
                        await _productWriteRepository.AddAsync(newProduct);
                        await _unitOfWork.SaveAsync();
                        // Later rows with the same model become further variants of this product
                        // instead of new products.
                        productByModel[erp.Model] = newProduct;
                        productId = newProduct.Id;
                        productCount++;
                    }

                    // Variant (Barcode bazli)
                    variantByBarcode.TryGetValue(erp.Barcode, out var existingVariant);
                    int variantId;
                    if (existingVariant != null)
                    {

                        // Compares every field this method writes; the barcode is the key, and
                        // rack number and sort order are neither compared nor changed. Any
                        // difference marks the variant and its product dirty, since ExportAsync
                        // only looks at product flags.
                        if (existingVariant.ProductId != productId ||
                            existingVariant.StockCode != erp.StockCode ||
                            existingVariant.SourceId != sourceId ||
                            existingVariant.Quantity != quantity ||
                            existingVariant.PurchasePrice != purchasePrice ||
                            existingVariant.Price1 != price1 ||
                            existingVariant.Price2 != price2 ||
                            existingVariant.Price3 != price3 ||
                            existingVariant.Price4 != price4 ||
                            !existingVariant.IsActive)
                        {
                            existingVariant.IsDirty = true;
                            // The parent product is reloaded by id, and it is marked and saved
                            // only when it is not already dirty.
                            var parentProduct = await _productReadRepository.GetByIdAsync(productId, true);
                            if (parentProduct != null && !parentProduct.IsDirty)
                            {
                                parentProduct.IsDirty = true;
                                _productWriteRepository.Update(parentProduct);
                                await _unitOfWork.SaveAsync();
                            }
                        }

                        // The variant follows the row's product, so one barcode under a new model
                        // moves to that model's product.
                        existingVariant.ProductId = productId;
                        existingVariant.StockCode = erp.StockCode;
                        existingVariant.SourceId = sourceId;
                        existingVariant.Quantity = quantity;
                        existingVariant.PurchasePrice = purchasePrice;
                        existingVariant.Price1 = price1;
                        existingVariant.Price2 = price2;
                        existingVariant.Price3 = price3;
                        existingVariant.Price4 = price4;
                        existingVariant.IsActive = true;
                        _productVariantWriteRepository.Update(existingVariant);
                        await _unitOfWork.SaveAsync();
                        variantId = existingVariant.Id;
                    }
                    else
                    {
                        // A new variant has no DordaViaId; sort order and rack number keep their
                        // defaults.
                        var newVariant = new ProductVariant
                        {
                            ProductId = productId,
                            Barcode = erp.Barcode,
                            StockCode = erp.StockCode,
                            SourceId = sourceId,
                            Quantity = quantity,
                            PurchasePrice = purchasePrice,
                            Price1 = price1,
                            Price2 = price2,
                            Price3 = price3,
                            Price4 = price4,

                            IsActive = true
                        };
                        await _productVariantWriteRepository.AddAsync(newVariant);
                        await _unitOfWork.SaveAsync();
                        // Keeps a repeated barcode later in the list on the update path.
                        variantByBarcode[erp.Barcode] = newVariant;
                        variantId = newVariant.Id;
                        variantCount++;

                        // The parent is marked dirty because a product that already has a store id
                        // would otherwise not be picked up for export, and the new variant would
                        // never be sent.
                        var parentProduct = await _productReadRepository.GetByIdAsync(productId, true);
                        if (parentProduct != null && !parentProduct.IsDirty)
                        {
                            parentProduct.IsDirty = true;
                            _productWriteRepository.Update(parentProduct);
                            await _unitOfWork.SaveAsync();
                        }
                    }

                    // ProductVariantCombination (varyant-optionvalue iliskisi)
                    if (optionValue1Id.HasValue && allCombinations.FirstOrDefault(x => x.ProductVariantId == variantId && x.OptionValueId == optionValue1Id.Value) == null)
                    {
                        // A link is added only when the pair is absent. Links to other option
                        // values are never removed, so a variant whose option changes in the ERP
                        // keeps its old link as well.
                        var newComb = new ProductVariantCombination { ProductVariantId = variantId, OptionValueId = optionValue1Id.Value };
                        await _productVariantCombinationWriteRepository.AddAsync(newComb);
                        await _unitOfWork.SaveAsync();
                        allCombinations.Add(newComb);
                    }
                    // Same check and insert for the second option value.
                    if (optionValue2Id.HasValue && allCombinations.FirstOrDefault(x => x.ProductVariantId == variantId && x.OptionValueId == optionValue2Id.Value) == null)
                    {
                        var newComb = new ProductVariantCombination { ProductVariantId = variantId, OptionValueId = optionValue2Id.Value };
                        await _productVariantCombinationWriteRepository.AddAsync(newComb);
                        await _unitOfWork.SaveAsync();
                        allCombinations.Add(newComb);
                    }

                }

                // Listede olmayan varyantların adedini sifirla
                var incomingBarcodes = products.Where(p => !string.IsNullOrWhiteSpace(p.Barcode)).Select(p => p.Barcode).ToHashSet();
                // Variants of this source with positive stock whose barcode is not in the incoming
                // list. An empty list therefore zeroes every such variant of the source.
                var variantsToZero = await _productVariantReadRepository.GetWhere(
                    x => x.SourceId == sourceId && x.Quantity > 0 && !incomingBarcodes.Contains(x.Barcode),
                    true
                ).ToListAsync(cancellationToken);

                if (variantsToZero.Any())
                {
                    // Collecting product ids in a set means each parent is loaded and marked only
                    // once.
                    var affectedProductIds = new HashSet<int>();
                    foreach (var variant in variantsToZero)
                    {
                        // Only stock and IsDirty change; the variant stays active and keeps its
                        // prices.
                        variant.Quantity = 0;
                        variant.IsDirty = true;
                        _productVariantWriteRepository.Update(variant);
                        affectedProductIds.Add(variant.ProductId);
                    }

                    foreach (var pid in affectedProductIds)
                    {
                        // Parents already dirty are left alone.
                        var parentProduct = await _productReadRepository.GetByIdAsync(pid, true);
                        if (parentProduct != null && !parentProduct.IsDirty)
                        {
                            parentProduct.IsDirty = true;
                            _productWriteRepository.Update(parentProduct);
                        }
                    }

                    // One save covers every variant and product change in the zeroing pass.
                    await _unitOfWork.SaveAsync();
                    _logger.LogInformation("Listede olmayan {Count} varyantin adedi sifırlandi", variantsToZero.Count);
                }

                // Updates, and rows only zeroed, appear in neither new-row count.
                _logger.LogInformation("CreateAsync tamamlandi. Yeni Urun: {ProductCount}, Yeni Varyant: {VariantCount}, Atlanan: {SkippedCount}",
                    productCount, variantCount, skippedCount);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "CreateAsync sirasinda hata olustu");
            }
        }

        /// <summary>
        /// Finds an option group by name alone, or creates one. On a match it marks the group dirty
        /// when ErpName differs from name or a non-blank erpId differs, keeps ErpId when erpId is
        /// blank, leaves SourceId alone, and saves even when nothing changed. A new group gets name
        /// as both Name and ErpName and is added to the dictionary so later rows reuse it. It
        /// always returns the found or created group.
        /// </summary>
        private async Task<OptionGroup?> UpsertOptionGroupAsync(string? erpId, string name, int sourceId, Dictionary<string, OptionGroup> optionGroupByName)
        {
            if (optionGroupByName.TryGetValue(name, out var entity))
            {
                // With ErpName "Color", ErpId "7" and a blank erpId the group stays clean and
                // keeps "7"; an erpId of "9" marks it dirty and replaces the id.
                if (entity.ErpName != name || (!string.IsNullOrWhiteSpace(erpId) && entity.ErpId != erpId)) entity.IsDirty = true;
                entity.ErpName = name;
                if (!string.IsNullOrWhiteSpace(erpId)) entity.ErpId = erpId;
                _optionGroupWriteRepository.Update(entity);
                await _unitOfWork.SaveAsync();
                return entity;
            }

            // A new group has no DordaViaId, so SyncAsync and ImportAsync cannot match it by store
            // id until a store record links it.
            var newEntity = new OptionGroup { Name = name, ErpId = erpId, ErpName = name, SourceId = sourceId };
            await _optionGroupWriteRepository.AddAsync(newEntity);
            await _unitOfWork.SaveAsync();
            optionGroupByName[name] = newEntity;
            return newEntity;
        }

        /// <summary>
        /// Finds an option value by name within one group, so equal names in different groups stay
        /// separate, or creates one. It follows the same dirty, ErpId and save rules as the group
        /// helper. The list search is linear and takes in each value created in this run.
        /// </summary>
        private async Task<OptionValue?> UpsertOptionValueAsync(string? erpId, string name, int optionGroupId, int sourceId, List<OptionValue> allOptionValues)
        {
            var entity = allOptionValues.FirstOrDefault(x => x.Name == name && x.OptionGroupId == optionGroupId);
            if (entity != null)
            {
                if (entity.ErpName != name || (!string.IsNullOrWhiteSpace(erpId) && entity.ErpId != erpId)) entity.IsDirty = true;
                entity.ErpName = name;
                if (!string.IsNullOrWhiteSpace(erpId)) entity.ErpId = erpId;
                _optionValueWriteRepository.Update(entity);
                await _unitOfWork.SaveAsync();
                return entity;
            }

            var newEntity = new OptionValue { Name = name, ErpId = erpId, ErpName = name, OptionGroupId = optionGroupId, SourceId = sourceId };
            await _optionValueWriteRepository.AddAsync(newEntity);
            await _unitOfWork.SaveAsync();
            // Appending lets a second row with the same value text in this group reuse the new
            // value.
            allOptionValues.Add(newEntity);
            return newEntity;
        }

        /// <summary>
        /// Finds a category by name under one parent, null meaning the root, so the same name under
        /// different parents gives different categories; otherwise it creates one there. It follows
        /// the same dirty, ErpId and save rules as the other Upsert helpers.
        /// </summary>
        private async Task<MeldeRo.Domain.Entities.Category?> UpsertCategoryAsync(string? erpId, string name, int? parentId, int sourceId, List<MeldeRo.Domain.Entities.Category> allCategories)
        {
            var entity = allCategories.FirstOrDefault(x => x.Name == name && x.ParentId == parentId);
            if (entity != null)
            {
                if (entity.ErpName != name || (!string.IsNullOrWhiteSpace(erpId) && entity.ErpId != erpId)) entity.IsDirty = true;
                entity.ErpName = name;
                if (!string.IsNullOrWhiteSpace(erpId)) entity.ErpId = erpId;
                _categoryWriteRepository.Update(entity);
                await _unitOfWork.SaveAsync();
                return entity;
            }

            var newEntity = new MeldeRo.Domain.Entities.Category { Name = name, ErpId = erpId, ErpName = name, ParentId = parentId, SourceId = sourceId };
            await _categoryWriteRepository.AddAsync(newEntity);
            await _unitOfWork.SaveAsync();
            // Appending lets later rows in the same chain find this category as a parent or a
            // match.
            allCategories.Add(newEntity);
            return newEntity;
        }

        /// <summary>
        /// Finds a manufacturer by name, or creates one for this source; it follows the same dirty,
        /// ErpId and save rules as the other Upsert helpers.
        /// </summary>
        private async Task<Manufacturer?> UpsertManufacturerAsync(string? erpId, string name, int sourceId, Dictionary<string, Manufacturer> manufacturerByName)
        {
            if (manufacturerByName.TryGetValue(name, out var entity))
            {
                if (entity.ErpName != name || (!string.IsNullOrWhiteSpace(erpId) && entity.ErpId != erpId)) entity.IsDirty = true;
                entity.ErpName = name;
                if (!string.IsNullOrWhiteSpace(erpId)) entity.ErpId = erpId;
                _manufacturerWriteRepository.Update(entity);
                await _unitOfWork.SaveAsync();
                return entity;
            }

            var newEntity = new Manufacturer { Name = name, ErpId = erpId, ErpName = name, SourceId = sourceId };
            await _manufacturerWriteRepository.AddAsync(newEntity);
            await _unitOfWork.SaveAsync();
            manufacturerByName[name] = newEntity;
            return newEntity;
        }

        /// <summary>
        /// Finds a supplier by name, or creates one for this source; it follows the same rules as
        /// the manufacturer helper.
        /// </summary>
        private async Task<Supplier?> UpsertSupplierAsync(string? erpId, string name, int sourceId, Dictionary<string, Supplier> supplierByName)
        {
            if (supplierByName.TryGetValue(name, out var entity))
            {
                if (entity.ErpName != name || (!string.IsNullOrWhiteSpace(erpId) && entity.ErpId != erpId)) entity.IsDirty = true;
                entity.ErpName = name;
                if (!string.IsNullOrWhiteSpace(erpId)) entity.ErpId = erpId;
                _supplierWriteRepository.Update(entity);
                await _unitOfWork.SaveAsync();
                return entity;
            }

            var newEntity = new Supplier { Name = name, ErpId = erpId, ErpName = name, SourceId = sourceId };
            await _supplierWriteRepository.AddAsync(newEntity);
            await _unitOfWork.SaveAsync();
            supplierByName[name] = newEntity;
            return newEntity;
        }

        /// <summary>
        /// Looks a product up by local id. Any exception from the lookup is logged and returned as
        /// null; otherwise the repository's result is passed through.
        /// </summary>
        public async Task<Product?> GetById(int id, CancellationToken cancellationToken = default)
        {
            try
            {
                return await _productReadRepository.GetSingleAsync(x => x.Id == id);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Id degeri ile urun bulunamadi.");
                return null;
            }
        }
        /// <summary>
        /// Looks a product up by store id, with the same exception handling as GetById.
        /// </summary>
        public async Task<Product?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default)
        {
            try
            {
                return await _productReadRepository.GetSingleAsync(x => x.DordaViaId == dordaViaId);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "DordaVia degeri ile urun bulunamadi.");
                return null;
            }
        }
    }
}
