/*
 * Registers local image files for ERP products as ProductImage rows, then sends rows that are
 * pending or marked dirty through the DordaVia client and writes the returned remote data back.
 * ProcessImagesAsync loads all products, keyed by Model, and all existing images once. It then
 * sends each ERP product to ProcessMode2Async, which uses paths on the ERP record, or
 * ProcessMode3Async, which uses files named after Model in a "resimler" folder. Both go through
 * AddImageFromFileAsync, which saves each new row at once and appends it to the shared image list
 * so later duplicate checks see it. ExportAsync groups pending rows by product and sends one
 * request per product.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Abstractions.Vendor.DordaVia;
using MeldeRo.Application.DTOs.Erp;
using MeldeRo.Application.DTOs.Product.ImportProductImage.Model;
using MeldeRo.Application.DTOs.Product.ImportProductImage.Request;
using MeldeRo.Application.Repositories;
using MeldeRo.Application.Repositories.Product;
using MeldeRo.Application.Repositories.ProductImage;
using MeldeRo.Domain.Entities;

namespace MeldeRo.Persistence.Services;

public class ProductImageService : IProductImageService
{
    /// <summary>
    /// Extensions are compared after ToLowerInvariant, so ".JPG" also matches. In mode 3 this order
    /// decides which file becomes the cover when the same name exists with several extensions, so
    /// ".jpg" wins over ".png".
    /// </summary>
    private static readonly string[] SupportedExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".webp" };

    private readonly ILogger<ProductImageService> _logger;
    private readonly IProductImageReadRepository _productImageReadRepository;
    private readonly IProductImageWriteRepository _productImageWriteRepository;
    private readonly IProductReadRepository _productReadRepository;
    private readonly IDordaViaClient _dordaViaClient;
    private readonly IUnitOfWork _unitOfWork;

    public ProductImageService(
        ILogger<ProductImageService> logger,
        IProductImageReadRepository productImageReadRepository,
        IProductImageWriteRepository productImageWriteRepository,
        IProductReadRepository productReadRepository,
        IDordaViaClient dordaViaClient,
        IUnitOfWork unitOfWork)
    {
        _logger = logger;
        _productImageReadRepository = productImageReadRepository;
        _productImageWriteRepository = productImageWriteRepository;
        _productReadRepository = productReadRepository;
        _dordaViaClient = dordaViaClient;
        _unitOfWork = unitOfWork;
    }

    /// <summary>
    /// Mode 1 returns at once, modes 2 and 3 run, and any other mode adds nothing. Exceptions are
    /// logged and not rethrown. Rows saved before a failure stay saved, because each image is
    /// committed on its own.
    /// </summary>
    public async Task ProcessImagesAsync(List<ErpProduct> products, int imageProcessMode, int sourceDordaViaId, CancellationToken cancellationToken = default)
    {
        try
        {
            if (imageProcessMode == 1)
            {
                _logger.LogInformation("ImageProcessMode=1, resim islemi atlanıyor (panel yuklemesi)");
                return;
            }

            _logger.LogInformation("Resim isleme baslatildi. Mode: {Mode}, Urun sayisi: {Count}", imageProcessMode, products.Count);

            var imageCount = 0;

            var allDbProducts = await _productReadRepository.GetAll().ToListAsync(cancellationToken);
            // When several products share a Model, the first in load order wins. Lookup uses the
            // default comparer, so "abc" and "ABC" are different keys.
            var productByModel = allDbProducts
                .Where(x => !string.IsNullOrWhiteSpace(x.Model))
                .GroupBy(x => x.Model!)
                .ToDictionary(g => g.Key, g => g.First());

            // The whole image table is loaded once and shared by reference. AddImageFromFileAsync
            // checks duplicates against this list and appends to it.
            var allImages = await _productImageReadRepository.GetAll().ToListAsync(cancellationToken);

            foreach (var erp in products)
            {
                // ERP rows with an empty Model, or with no matching product, are skipped without
                // logging.
                if (string.IsNullOrWhiteSpace(erp.Model) || !productByModel.TryGetValue(erp.Model, out var product))
                    continue;

                int count = imageProcessMode switch
                {
                    2 => await ProcessMode2Async(erp, product.Id, allImages),
                    3 => await ProcessMode3Async(erp, product.Id, allImages),
                    _ => 0
                };

                imageCount += count;
            }

            _logger.LogInformation("Resim isleme tamamlandi. Eklenen: {Count}", imageCount);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Resim isleme sirasinda hata olustu");
        }
    }

    /// <summary>
    /// Image1 is read as the path of one cover file with sort order 0. Image2 is read as a folder
    /// whose supported files become non-cover images numbered from 1.
    /// </summary>
    private async Task<int> ProcessMode2Async(ErpProduct erp, int productId, List<ProductImage> allImages)
    {
        var count = 0;

        if (!string.IsNullOrWhiteSpace(erp.Image1))
        {
            if (await AddImageFromFileAsync(erp.Image1, productId, isCover: true, sortOrder: 0, allImages))
                count++;
        }

        if (!string.IsNullOrWhiteSpace(erp.Image2))
        {
            try
            {
                if (Directory.Exists(erp.Image2))
                {
                    var sortOrder = 1;
                    // GetFiles reads only the top folder, not subfolders. The files are sorted by
                    // path, so sort order follows file names: a.jpg then b.png become 1 and 2.
                    var files = Directory.GetFiles(erp.Image2)
                        .Where(f => SupportedExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                        .OrderBy(f => f);

                    foreach (var file in files)
                    {
                        // Image2 is passed as localePath, so the folder stored on the row is the
                        // ERP value as written rather than the folder FileInfo resolves.
                        if (await AddImageFromFileAsync(file, productId, isCover: false, sortOrder: sortOrder, allImages, erp.Image2))
                        {
                            count++;
                            // The number only advances when a row is actually added, so skipped
                            // duplicates leave no gap among the new rows.
                            sortOrder++;
                        }
                    }
                }
                else
                {
                    _logger.LogWarning("Image3 klasoru bulunamadi: {Path}", erp.Image2);
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Image3 klasoru okunurken hata. Path: {Path}", erp.Image2);
            }
        }

        return count;
    }

    private async Task<int> ProcessMode3Async(ErpProduct erp, int productId, List<ProductImage> allImages)
    {
        var count = 0;
        // The folder sits under the application base directory and is created when missing. On a
        // first run the file checks below then simply find nothing.
        var baseDir = Path.Combine(AppContext.BaseDirectory, "resimler");

        if (!Directory.Exists(baseDir))
        {
            Directory.CreateDirectory(baseDir);
        }

        // Ana resmi bul ve ekle
        foreach (var ext in SupportedExtensions)
        {
            // The cover is the first extension in SupportedExtensions that exists for Model. Other
            // extensions with the same name are ignored.
            var mainPath = Path.Combine(baseDir, $"{erp.Model}{ext}");
            if (File.Exists(mainPath))
            {
                if (await AddImageFromFileAsync(mainPath, productId, isCover: true, sortOrder: 0, allImages))
                    count++;
                break;
            }
        }

        // Ek resimleri bul ve ekle ({Model}-{N}.{ext} formatinda)
        var sortOrder = 1;
        // Extra images must be numbered without gaps from 1, and at most 20 are scanned. Example:
        // for Model "A" with A-1.jpg, A-2.png and A-4.jpg, numbers 1 and 2 are added, the scan
        // stops at 3, and A-4 is never read.
        for (var n = 1; n <= 20; n++)
        {
            var found = false;
            foreach (var ext in SupportedExtensions)
            {
                var extraPath = Path.Combine(baseDir, $"{erp.Model}-{n}{ext}");
                if (File.Exists(extraPath))
                {
                    if (await AddImageFromFileAsync(extraPath, productId, isCover: false, sortOrder: sortOrder, allImages))
                    {
                        count++;
                        sortOrder++;
                    }
                    // found is set even when the add returned false, for example for a duplicate.
                    // A number that is already registered therefore does not end the scan.
                    found = true;
                    break;
                }
            }

            if (!found) break;
        }

        return count;
    }

    /// <summary>
    /// Returns true only when a row was inserted. A missing file, a duplicate or any exception
    /// returns false. The duplicate key is product id plus the bare file name, so the same name in
    /// another folder still counts as a duplicate.
    /// </summary>
    private async Task<bool> AddImageFromFileAsync(string filePath, int productId, bool isCover, int sortOrder, List<ProductImage> allImages, string? localePath = null)
    {
        try
        {
            var fileInfo = new FileInfo(filePath);
            if (!fileInfo.Exists)
            {
                _logger.LogWarning("Dosya bulunamadi: {Path}", filePath);
                return false;
            }

            var fileName = fileInfo.Name;

            var exists = allImages.Any(x => x.ProductId == productId && x.LocaleFileName == fileName);
            if (exists) return false;

            // The remote fields start empty or zero and are filled later by ExportAsync from the
            // client response.
            var newImage = new ProductImage
            {
                ProductId = productId,
                FileName = string.Empty,
                FileSize = 0,
                FilePath = string.Empty,
                LocaleFileName = fileName,
                LocaleFileSize = fileInfo.Length,
                LocaleFilePath = localePath ?? fileInfo.DirectoryName ?? string.Empty,
                IsCover = isCover,
                SortOrder = sortOrder,
            };

            await _productImageWriteRepository.AddAsync(newImage);
            // Each insert is committed by itself, so one failing image does not undo earlier ones.
            await _unitOfWork.SaveAsync();

            // The row is appended only after a successful save, so a failed save does not block a
            // retry of the same file within this run.
            allImages.Add(newImage);

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Resim eklenirken hata. Path: {Path}", filePath);
            return false;
        }
    }

    public async Task ExportAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            // Product is included because the grouping and the request both read
            // Product.DordaViaId.
            var pendingImages = await _productImageReadRepository.GetWhere(x => x.DordaViaId == null || x.IsDirty == true)
                .Include(x => x.Product)
                .ToListAsync(cancellationToken);

            if (pendingImages.Count == 0)
            {
                _logger.LogInformation("ExportAsync: Gonderilecek resim bulunamadi");
                return;
            }

            // Images whose product has no DordaViaId are left out of this run without any change,
            // so the next call picks them up again. They are still counted in the ImageCount
            // logged below.
            var grouped = pendingImages
                .Where(x => x.Product.DordaViaId.HasValue)
                .GroupBy(x => x.ProductId)
                .ToList();

            _logger.LogInformation("ExportAsync baslatildi. {ImageCount} resim, {ProductCount} urun",
                pendingImages.Count, grouped.Count);

            var totalSent = 0;

            foreach (var group in grouped)
            {
                // Every image in a group shares one product, so the first element gives its remote
                // id.
                var dordaviaProductId = group.First().Product.DordaViaId!.Value;

                var request = new ImportProductImageRequest
                {
                    Id = dordaviaProductId,
                    Images = group.Select(img => new ImportProductImageModel
                    {
                        FilePath = Path.Combine(img.LocaleFilePath ?? string.Empty, img.LocaleFileName),
                        SortOrder = img.SortOrder,
                        IsCover = img.IsCover,
                        LocaleFileName = img.LocaleFileName,
                        LocaleFilePath = img.LocaleFilePath,
                        LocaleFileSize = img.LocaleFileSize,
                    }).ToList()
                };

                var response = await _dordaViaClient.ImportProductImageAsync(request, cancellationToken);

                // On a failed response the images stay unchanged and remain pending. Each response
                // item is matched by LocaleFileName to the first image in the group with that
                // name, and items with no match are ignored.
                if (response.Success && response.Data?.Images != null)
                {
                    foreach (var responseItem in response.Data.Images)
                    {
                        var image = group.FirstOrDefault(x => x.LocaleFileName == responseItem.LocaleFileName);
                        if (image == null) continue;

                        image.DordaViaId = responseItem.Id;
                        image.FileName = responseItem.FileName;
                        image.FileSize = responseItem.FileSize;
                        image.FilePath = responseItem.FilePath;
                        image.IsDirty = false;

                        _productImageWriteRepository.Update(image);

                        // Saving after each image keeps earlier updates if a later one throws.
                        await _unitOfWork.SaveAsync();
                        totalSent++;
                    }
                }
                else
                {
                    _logger.LogWarning("Resim gonderimi basarisiz. ProductDordaViaId: {Id}", dordaviaProductId);
                }
            }

            _logger.LogInformation("ExportAsync tamamlandi. {Count} resim gonderildi", totalSent);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "ExportAsync sirasinda hata olustu");
        }
    }

    public async Task<ProductImage?> GetById(int id, CancellationToken cancellationToken = default)
    {
        try
        {
            // Any exception from the lookup is logged and turned into a null result.
            return await _productImageReadRepository.GetSingleAsync(x => x.Id == id);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Id degeri ile urun gorseli bulunamadi.");
            return null;
        }
    }

    public async Task<ProductImage?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default)
    {
        try
        {
            // Same pattern as GetById, matched on the remote id instead of the local one.
            return await _productImageReadRepository.GetSingleAsync(x => x.DordaViaId == dordaViaId);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "DordaVia degeri ile urun gorseli bulunamadi.");
            return null;
        }
    }
}
