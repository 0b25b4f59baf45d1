/*
 * Keeps local categories in step with the DordaVia category list in three ways: ImportAsync copies
 * remote categories into local rows, SyncAsync links unlinked local rows to remote ones by name,
 * and ExportAsync pushes new or dirty local rows out. Each of them first loads what it needs into
 * in-memory maps keyed by id, then works in two passes, parents before children, so a parent's id
 * is known before a child needs it. Every changed row is saved on its own through the unit of
 * work. Any exception is logged and swallowed rather than thrown to the caller. The two lookups
 * read single rows by local or remote id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Abstractions.Vendor.DordaVia;
using MeldeRo.Application.DTOs;
using MeldeRo.Application.DTOs.Category.ListCategory.Request;
using MeldeRo.Application.DTOs.Category.ListCategory.Response;
using MeldeRo.Application.DTOs.Category.CreateCategory.Request;
using MeldeRo.Application.DTOs.Category.CreateCategory.Response;
using MeldeRo.Application.DTOs.Category.UpdateCategory.Request;
using MeldeRo.Application.Repositories.Category;
using MeldeRo.Application.Repositories.Source;
using MeldeRo.Application.Repositories;
using MeldeRo.Domain.Entities;

namespace MeldeRo.Persistence.Services
{
    /// <summary>
    /// Works on top of the DordaVia client, the category read and write repositories, a source read
    /// repository and a unit of work that commits changes.
    /// </summary>
    public class CategoryService : ICategoryService
    {
        private readonly ILogger<CategoryService> _logger;
        private readonly IDordaViaClient _dordaViaClient;
        private readonly ICategoryReadRepository _categoryReadRepository;
        private readonly ICategoryWriteRepository _categoryWriteRepository;
        private readonly ISourceReadRepository _sourceReadRepository;
        private readonly IUnitOfWork _unitOfWork;

        /// <summary>
        /// All six dependencies are stored as given and shared by every method.
        /// </summary>
        public CategoryService(
            ILogger<CategoryService> logger,
            IDordaViaClient dordaViaClient,
            ICategoryReadRepository categoryReadRepository,
            ICategoryWriteRepository categoryWriteRepository,
            ISourceReadRepository sourceReadRepository,
            IUnitOfWork unitOfWork)
        {
            _logger = logger;
            _dordaViaClient = dordaViaClient;
            _categoryReadRepository = categoryReadRepository;
            _categoryWriteRepository = categoryWriteRepository;
            _sourceReadRepository = sourceReadRepository;
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Pulls the whole remote list and upserts it by DordaViaId, then sets parent links in a
        /// second pass, because a child may come before its parent in the reply and the parent's
        /// local row must exist first. The remote ParentId is a remote id, so it is resolved
        /// through categoryMap to a local Id rather than copied.
        /// </summary>
        public async Task ImportAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                _logger.LogInformation("Kategoriler senkronizasyonu baslatildi");

                // The request is built with default values, and the reply is treated as the full
                // remote list.
                var response = await _dordaViaClient.ListCategoryAsync(
                    new ListCategoryRequest(),
                    cancellationToken);

                // A failed call or a null list ends the import with a warning and no changes; an
                // empty list passes this check and runs both passes with nothing to do.
                if (!response.Success || response.Data == null)
                {
                    _logger.LogWarning("Kategoriler alinamadi veya bos dondu");
                    return;
                }

                // sourceMap turns the remote source id on each item into a local Source, whose
                // local Id is what the category stores.
                var allSources = await _sourceReadRepository.GetAll(false).ToListAsync(cancellationToken);
                // Sources with DordaViaId 0 are left out, so remote categories pointing at such a
                // source are skipped in Pass 1 with a warning.
                var sourceMap = allSources
                    .Where(x => x.DordaViaId != 0)
                    .ToDictionary(x => x.DordaViaId, x => x);

                var allCategories = await _categoryReadRepository.GetAll(false).ToListAsync(cancellationToken);
                // ToDictionary throws on a duplicate key, so two local rows sharing one DordaViaId
                // make the whole import fail into the catch block before anything is written.
                var categoryMap = allCategories
                    .Where(x => x.DordaViaId.HasValue)
                    .ToDictionary(x => x.DordaViaId!.Value, x => x);

                // Pass 1: Kaydet/Guncelle (ParentId olmadan)
                foreach (var item in response.Data)
                {
                    // Example: an item whose Source.Id is 7 is only imported when a local source
                    // has DordaViaId 7; otherwise it gets no row, and Pass 2 later skips it as
                    // well.
                    if (!sourceMap.TryGetValue(item.Source.Id, out var source))
                    {
                        _logger.LogWarning(
                            "Kategori icin kaynak bulunamadi. DordaViaId: {DordaViaId}, Source DordaViaId: {SourceDordaViaId}",
                            item.Id, item.Source.Id);
                        continue;
                    }

                    // A match updates name, source and ERP fields in place but leaves ParentId
                    // alone; Pass 2 sets it for items that carry a parent.
                    if (categoryMap.TryGetValue(item.Id, out var existingCategory))
                    {
                        existingCategory.Name = item.Name;
                        existingCategory.SourceId = source.Id;
                        existingCategory.ErpId = item.ErpId;
                        existingCategory.ErpName = item.ErpName;

                        _categoryWriteRepository.Update(existingCategory);
                        // Saving per item means rows stored before a later exception stay stored,
                        // since the catch block only logs.
                        await _unitOfWork.SaveAsync();
                    }
                    else
                    {
                        var newCategory = new Category
                        {
                            DordaViaId = item.Id,
                            Name = item.Name,
                            SourceId = source.Id,
                            ErpId = item.ErpId,
                            ErpName = item.ErpName
                        };

                        await _categoryWriteRepository.AddAsync(newCategory);
                        await _unitOfWork.SaveAsync();

                        // IMPORTANT: Add new category to the map so Pass 2 can find it for parent linking
                        categoryMap[item.Id] = newCategory;
                    }
                }

                // Pass 2: ParentId iliskilerini kur
                foreach (var item in response.Data.Where(x => x.ParentId.HasValue))
                {
                    // Items skipped in Pass 1 for a missing source have no entry here and are
                    // passed over silently.
                    if (!categoryMap.TryGetValue(item.Id, out var category))
                        continue;

                    // A parent that is missing locally, for example because it was skipped for its
                    // source, leaves the child with the ParentId it already had, which is null for
                    // a row added in this run.
                    if (!categoryMap.TryGetValue(item.ParentId.Value, out var parentCategory))
                    {
                        _logger.LogWarning(
                            "Kategori icin ust kategori bulunamadi. DordaViaId: {DordaViaId}, Parent DordaViaId: {ParentDordaViaId}",
                            item.Id, item.ParentId);
                        continue;
                    }

                    // The parent's local Id is stored, not the remote ParentId; for a parent added
                    // in Pass 1 this reads the instance saved there.
                    category.ParentId = parentCategory.Id;
                    _categoryWriteRepository.Update(category);
                    await _unitOfWork.SaveAsync();
                }

                // Count is the size of the remote list, not how many rows were added or updated.
                _logger.LogInformation(
                    "Kategoriler senkronizasyonu tamamlandi. Toplam: {Count}",
                    response.Data.Count);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Kategoriler senkronizasyonunda hata olustu");
            }
        }

        /// <summary>
        /// Links local rows with no DordaViaId to remote categories of the same Name, without
        /// creating, deleting or renaming anything. Top-level rows are matched by name alone,
        /// children by name plus an already linked parent, so links spread downward from the top.
        /// </summary>
        public async Task SyncAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                _logger.LogInformation("Category DordaViaId esitleme (Sync) baslatildi");

                var response = await _dordaViaClient.ListCategoryAsync(
                    new ListCategoryRequest(),
                    cancellationToken);

                if (!response.Success || response.Data == null)
                {
                    _logger.LogWarning("DordaVia category listesi alinamadi veya bos dondu");
                    return;
                }

                int syncCount = 0;

                var allCategories = await _categoryReadRepository.GetAll(false).ToListAsync(cancellationToken);
                // Like the import map, a duplicate DordaViaId throws here and ends the sync in the
                // catch block.
                var categoryByDordaViaId = allCategories
                    .Where(x => x.DordaViaId.HasValue)
                    .ToDictionary(x => x.DordaViaId!.Value, x => x);

                // DordaViaId null olan ve ParentId olmayan kategorileri bul (sadece Name lookup)
                var unsyncedTopLevel = allCategories
                    .Where(x => !x.DordaViaId.HasValue && !x.ParentId.HasValue)
                    .GroupBy(x => x.Name)
                    .ToDictionary(g => g.Key, g => g.First());

                // Children are kept as a list, not a map, because their name is only looked up
                // together with their parent, and Pass 2 searches by both.
                var unsyncedChildren = allCategories
                    .Where(x => !x.DordaViaId.HasValue && x.ParentId.HasValue)
                    .ToList();

                // Pass 1: Top-level kategorileri sync et
                foreach (var item in response.Data.Where(x => !x.ParentId.HasValue))
                {
                    // A remote category already linked to a local row is not linked to a second one.
                    if (categoryByDordaViaId.ContainsKey(item.Id) || !unsyncedTopLevel.TryGetValue(item.Name, out var local))
                        continue;

                    // The name is removed below, so when two remote top-level items share a name
                    // only the first is linked; GroupBy above kept only the first local row per
                    // name, so a second local row with that name stays unlinked.
                    local.DordaViaId = item.Id;
                    _categoryWriteRepository.Update(local);
                    await _unitOfWork.SaveAsync();
                    categoryByDordaViaId[item.Id] = local;
                    unsyncedTopLevel.Remove(item.Name);
                    syncCount++;
                }

                // Pass 2: Sub-level kategorileri sync et
                foreach (var item in response.Data.Where(x => x.ParentId.HasValue))
                {
                    // The parent must already be linked, by an earlier run, by Pass 1 or by an
                    // earlier item in this loop, since the map grows as rows are linked. A
                    // grandchild that comes before its parent in the reply is therefore not linked
                    // in this run.
                    if (!categoryByDordaViaId.TryGetValue(item.ParentId!.Value, out var localParent))
                        continue;

                    // Example: remote child "Shoes" under remote parent 12 matches the local child
                    // named "Shoes" whose ParentId is the local Id of the row linked to 12; the
                    // name comparison is exact and case-sensitive.
                    var local = unsyncedChildren.FirstOrDefault(x =>
                        x.ParentId == localParent.Id && x.Name == item.Name);

                    // A remote id already held by another local row is not given to a second one.
                    if (local == null || categoryByDordaViaId.ContainsKey(item.Id))
                        continue;

                    local.DordaViaId = item.Id;
                    _categoryWriteRepository.Update(local);
                    await _unitOfWork.SaveAsync();
                    categoryByDordaViaId[item.Id] = local;
                    // Removed so that one local child cannot take two remote ids when the reply
                    // has two children of the same name under one parent.
                    unsyncedChildren.Remove(local);
                    syncCount++;
                }

                // syncCount is the number of rows that got a DordaViaId in this run, across both
                // passes.
                _logger.LogInformation(
                    "Category Sync tamamlandi. Eslestirilen: {Count}",
                    syncCount);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Category Sync sirasinda hata olustu");
            }
        }

        /// <summary>
        /// Sends every local category that has no DordaViaId or is marked IsDirty to DordaVia,
        /// creating it remotely when unlinked and updating it when linked. Top-level rows go first,
        /// so that children in Pass 2 can name their parent by its remote id.
        /// </summary>
        public async Task ExportAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                _logger.LogInformation("Category export baslatildi");

                var allSources = await _sourceReadRepository.GetAll(false).ToListAsync(cancellationToken);
                // Keyed by local Id, because categories store the local SourceId and the request
                // needs that source's DordaViaId.
                var sourceMap = allSources.ToDictionary(x => x.Id, x => x);

                var allCategories = await _categoryReadRepository.GetAll().ToListAsync(cancellationToken);
                // Built before Pass 1, but holds the same tracked instances, so parents exported
                // in Pass 1 already carry their new DordaViaId when Pass 2 reads them here.
                var categoryMap = allCategories.ToDictionary(x => x.Id, x => x);

                int exportCount = 0;

                // Pass 1: Top-level kategoriler (ParentId == null)
                var topLevelCategories = await _categoryReadRepository.GetWhere(
                    x => (x.DordaViaId == null || x.IsDirty) && x.ParentId == null)
                    .ToListAsync(cancellationToken);

                foreach (var category in topLevelCategories)
                {
                    // A category whose source is missing is skipped without a warning and stays
                    // pending for the next run.
                    if (!sourceMap.TryGetValue(category.SourceId, out var source))
                        continue;

                    // A category already linked is updated under its remote id, so no second
                    // remote category is made; the reply then stands for that same id.
                    var response = category.DordaViaId is not int linkedId
                        ? await _dordaViaClient.CreateCategoryAsync(
                        new CreateCategoryRequest
                        {
                            Name = category.Name,
                            ParentId = null,
                            SourceId = source.DordaViaId,
                            ErpId = category.ErpId,
                            ErpName = category.ErpName
                        },
                        cancellationToken)
                        : new ApiResponse<CreateCategoryResponse>
                        {
                            Success = (await _dordaViaClient.UpdateCategoryAsync(new UpdateCategoryRequest
                            {
                                Id = linkedId, Name = category.Name, ParentId = null, SourceId = source.DordaViaId, ErpId = category.ErpId, ErpName = category.ErpName
                            }, cancellationToken)).Success,
                            Data = new CreateCategoryResponse { Id = linkedId }
                        };

                    // Only on success is the remote id stored and IsDirty cleared; a failed row
                    // keeps both as they were, so the next export tries it again.
                    if (response.Success && response.Data != null)
                    {
                        // For an update the reply's Id is the linked id itself, so this assignment
                        // leaves DordaViaId unchanged and only IsDirty changes.
                        category.DordaViaId = response.Data.Id;
                        category.IsDirty = false;

                        _categoryWriteRepository.Update(category);
                        await _unitOfWork.SaveAsync();
                        exportCount++;
                    }
                    else
                    {
                        _logger.LogWarning(
                            "Category export basarisiz. Id: {Id}, Name: {Name}",
                            category.Id, category.Name);
                    }
                }

                // Pass 2: Sub-level kategoriler (ParentId != null)
                var subLevelCategories = await _categoryReadRepository.GetWhere(
                    x => (x.DordaViaId == null || x.IsDirty) && x.ParentId != null)
                    .ToListAsync(cancellationToken);

                // Parents are read from categoryMap as this loop changes them, so list order
                // matters: a new child whose new parent comes later in this list finds no parent
                // DordaViaId and waits for the next run.
                foreach (var category in subLevelCategories)
                {
                    if (!sourceMap.TryGetValue(category.SourceId, out var source))
                        continue;

                    // A parent that failed to export, or was skipped for its source, holds back
                    // all its children in this run.
                    if (!categoryMap.TryGetValue(category.ParentId!.Value, out var parentCategory)
                        || parentCategory.DordaViaId == null)
                    {
                        _logger.LogWarning(
                            "Category export: Parent DordaViaId bulunamadi. Id: {Id}, ParentId: {ParentId}",
                            category.Id, category.ParentId);
                        continue;
                    }

                    // A category already linked is updated under its remote id, so no second
                    // remote category is made; the reply then stands for that same id.
                    var response = category.DordaViaId is not int linkedId
                        ? await _dordaViaClient.CreateCategoryAsync(
                        new CreateCategoryRequest
                        {
                            Name = category.Name,
                            ParentId = parentCategory.DordaViaId,
                            SourceId = source.DordaViaId,
                            ErpId = category.ErpId,
                            ErpName = category.ErpName
                        },
                        cancellationToken)
                        : new ApiResponse<CreateCategoryResponse>
                        {
                            Success = (await _dordaViaClient.UpdateCategoryAsync(new UpdateCategoryRequest
                            {
                                Id = linkedId, Name = category.Name, ParentId = parentCategory.DordaViaId, SourceId = source.DordaViaId, ErpId = category.ErpId, ErpName = category.ErpName
                            }, cancellationToken)).Success,
                            Data = new CreateCategoryResponse { Id = linkedId }
                        };

                    if (response.Success && response.Data != null)
                    {
                        // As in Pass 1, a created row takes the new remote id and an updated row
                        // keeps its own.
                        category.DordaViaId = response.Data.Id;
                        category.IsDirty = false;

                        _categoryWriteRepository.Update(category);
                        await _unitOfWork.SaveAsync();
                        exportCount++;
                    }
                    else
                    {
                        _logger.LogWarning(
                            "Category export basarisiz. Id: {Id}, Name: {Name}",
                            category.Id, category.Name);
                    }
                }

                // exportCount counts rows created or updated in both passes; skipped and failed
                // rows are not counted.
                _logger.LogInformation(
                    "Category export tamamlandi. Toplam: {Count}",
                    exportCount);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Category export sirasinda hata olustu");
            }
        }

        /// <summary>
        /// Looks up a category by local Id. An exception is logged and turned into null, so a null
        /// result does not tell the caller whether the lookup failed.
        /// </summary>
        public async Task<Category?> GetById(
            int id,
            CancellationToken cancellationToken = default)
        {
            try
            {
                return await _categoryReadRepository.GetSingleAsync(predicate: x => x.Id == id);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Id degeri ile kategori bulunamadi.");
                return null;
            }
        }

        /// <summary>
        /// Looks up a category by its remote id, with the same handling as GetById, where an
        /// exception becomes a logged null.
        /// </summary>
        public async Task<Category?> GetByDordaViaId(
            int dordaViaId,
            CancellationToken cancellationToken = default)
        {
            try
            {
                return await _categoryReadRepository.GetSingleAsync(predicate: x => x.DordaViaId == dordaViaId);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "DordaVia degeri ile kategori bulunamadi.");
                return null;
            }
        }
    }
}
