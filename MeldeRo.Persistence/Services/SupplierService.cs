/*
 * Keeps local supplier rows and the DordaVia supplier list in step through three separate passes
 * that share the injected client, repositories and unit of work. ImportAsync upserts remote
 * suppliers keyed by their remote id. SyncAsync gives unlinked local rows the remote id of a
 * remote supplier with the same name. ExportAsync creates or updates remote suppliers for local
 * rows that are unlinked or dirty. Each pass saves after every changed record, and it logs any
 * exception instead of rethrowing it, so callers see no failure. Running SyncAsync before
 * ExportAsync means a row matched by name is no longer sent to CreateSupplierAsync as a new
 * supplier.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Abstractions.Vendor.DordaVia;
using MeldeRo.Application.DTOs;
using MeldeRo.Application.DTOs.Supplier.CreateSupplier.Request;
using MeldeRo.Application.DTOs.Supplier.CreateSupplier.Response;
using MeldeRo.Application.DTOs.Supplier.ListSupplier.Request;
using MeldeRo.Application.DTOs.Supplier.UpdateSupplier.Request;
using MeldeRo.Application.Repositories;
using MeldeRo.Application.Repositories.Source;
using MeldeRo.Application.Repositories.Supplier;
using MeldeRo.Domain.Entities;

namespace MeldeRo.Persistence.Services;

/// <summary>
/// Service that moves suppliers between the local store and the DordaVia platform: import pulls
/// remote records in, sync links unlinked local rows by name, export pushes new or dirty rows out.
/// </summary>
public class SupplierService : ISupplierService
{
    private readonly ILogger<SupplierService> _logger;
    private readonly IDordaViaClient _dordaViaClient;
    private readonly ISupplierReadRepository _supplierReadRepository;
    private readonly ISupplierWriteRepository _supplierWriteRepository;
    private readonly ISourceReadRepository _sourceReadRepository;
    private readonly IUnitOfWork _unitOfWork;

    public SupplierService(ILogger<SupplierService> logger, IDordaViaClient dordaViaClient, ISupplierReadRepository supplierReadRepository, ISupplierWriteRepository supplierWriteRepository, ISourceReadRepository sourceReadRepository, IUnitOfWork unitOfWork)
    {
        _logger = logger;
        _dordaViaClient = dordaViaClient;
        _supplierReadRepository = supplierReadRepository;
        _supplierWriteRepository = supplierWriteRepository;
        _sourceReadRepository = sourceReadRepository;
        _unitOfWork = unitOfWork;
    }

    /// <summary>
    /// Upserts each remote supplier by its remote id. Local suppliers missing from the remote list
    /// are left untouched and are never deleted.
    /// </summary>
    public async Task ImportAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            _logger.LogInformation("Tedarikciler senkronizasyonu baslatildi");

            var response = await _dordaViaClient.ListSupplierAsync(new ListSupplierRequest(), cancellationToken);

            // A failed or null reply returns before any local read, so nothing changes.
            if (!response.Success || response.Data == null)
            {
                _logger.LogWarning("Tedarikciler alinamadi veya bos dondu");
                return;
            }

            var sources = await _sourceReadRepository.GetAll(false).ToListAsync(cancellationToken);
            // Sources with DordaViaId 0 are left out, so they can never be matched, and a
            // duplicate non-zero DordaViaId among sources makes ToDictionary throw, ending the
            // whole import in the catch below.
            var sourceMap = sources.Where(x => x.DordaViaId != 0).ToDictionary(x => x.DordaViaId, x => x);

            var existingSuppliers = await _supplierReadRepository.GetAll(false).ToListAsync(cancellationToken);
            // Only linked suppliers are keyed; two local rows sharing one DordaViaId throw here
            // and abort the import before anything is saved.
            var supplierMap = existingSuppliers.Where(x => x.DordaViaId.HasValue).ToDictionary(x => x.DordaViaId!.Value, x => x);

            foreach (var supplier in response.Data)
            {
                if (!sourceMap.TryGetValue(supplier.Source.Id, out var source))
                {
                    _logger.LogWarning("Tedarikci icin kaynak bulunamadi. DordaViaId: {DordaViaId}, Source DordaViaId: {SourceDordaViaId}",
                        supplier.Id, supplier.Source.Id);
                    continue;
                }

                if (supplierMap.TryGetValue(supplier.Id, out var existing))
                {
                    // The remote source id was used only for lookup; the row stores the local
                    // source id. For example, a remote supplier with Source.Id 7, matched to a
                    // local source with Id 3, gets SourceId 3.
                    existing.Name = supplier.Name;
                    existing.SourceId = source.Id;
                    existing.ErpId = supplier.ErpId;
                    existing.ErpName = supplier.ErpName;
                    _supplierWriteRepository.Update(existing);
                    // Saving here, once per record, means each upsert is written before the next
                    // remote record is handled.
                    await _unitOfWork.SaveAsync();
                }
                else
                {
                    var newSupplier = new Supplier
                    {
                        DordaViaId = supplier.Id,
                        Name = supplier.Name,
                        SourceId = source.Id,
                        ErpId = supplier.ErpId,
                        ErpName = supplier.ErpName
                    };
                    await _supplierWriteRepository.AddAsync(newSupplier);
                    await _unitOfWork.SaveAsync();
                    // Adding the new row to the map makes any later entry in the same reply with
                    // this id update this row instead of adding a second one.
                    supplierMap[supplier.Id] = newSupplier;
                }
            }

            // The count is every remote record received, including those skipped for a missing
            // source.
            _logger.LogInformation("Tedarikciler senkronizasyonu tamamlandi. Toplam: {Count}", response.Data.Count);
        }
        catch (Exception ex)
        {
            // This method does not roll back rows saved before the failure; the pass just stops
            // there.
            _logger.LogError(ex, "Tedarikciler senkronizasyonunda hata olustu");
        }
    }

    /// <summary>
    /// Links rows by exact name and sets only DordaViaId. Name, source and ERP fields are left as
    /// they are.
    /// </summary>
    public async Task SyncAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            _logger.LogInformation("Supplier DordaViaId esitleme (Sync) baslatildi");

            var response = await _dordaViaClient.ListSupplierAsync(new ListSupplierRequest(), cancellationToken);
            if (!response.Success || response.Data == null)
            {
                _logger.LogWarning("DordaVia supplier listesi alinamadi veya bos dondu");
                return;
            }

            var syncCount = 0;
            // Only unlinked rows are candidates, so a supplier already holding an DordaViaId is
            // never relinked by name.
            var existingSuppliers = await _supplierReadRepository.GetWhere(x => x.DordaViaId == null, false).ToListAsync(cancellationToken);
            // Only the first row of each name group can be linked. For example, two unlinked local
            // rows named Acme and one remote Acme link the first row and leave the second
            // unlinked. Keys use the default string comparer, so matching is case-sensitive.
            var supplierByName = existingSuppliers.GroupBy(x => x.Name).ToDictionary(g => g.Key, g => g.First());
            // A remote supplier already linked to a local row is not linked to a second one.
            var linkedIds = await _supplierReadRepository.GetWhere(x => x.DordaViaId != null, false).Select(x => x.DordaViaId!.Value).ToListAsync(cancellationToken);

            foreach (var supplier in response.Data)
            {
                if (!linkedIds.Contains(supplier.Id) && supplierByName.TryGetValue(supplier.Name, out var local))
                {
                    local.DordaViaId = supplier.Id;
                    _supplierWriteRepository.Update(local);
                    await _unitOfWork.SaveAsync();
                    // Removing the name stops one local row from being linked again to a second
                    // remote supplier with the same name.
                    supplierByName.Remove(supplier.Name);
                    syncCount++;
                }
            }

            // The count is the number of local rows linked in this pass, not the size of the
            // remote list.
            _logger.LogInformation("Supplier Sync tamamlandi. Eslestirilen: {Count}", syncCount);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Supplier Sync sirasinda hata olustu");
        }
    }

    /// <summary>
    /// Pushes unlinked or dirty suppliers to DordaVia. On success it records the remote id and
    /// clears IsDirty, so the row leaves the export set.
    /// </summary>
    public async Task ExportAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            _logger.LogInformation("Supplier export baslatildi");

            // Rows that fail or are skipped keep matching this filter, so the next run tries them
            // again.
            var suppliers = await _supplierReadRepository.GetWhere(
                x => x.DordaViaId == null || x.IsDirty == true, true).ToListAsync(cancellationToken);

            if (suppliers.Count == 0)
            {
                _logger.LogInformation("Export edilecek supplier bulunamadi");
                return;
            }

            var exportCount = 0;
            var sources = await _sourceReadRepository.GetAll(false).ToListAsync(cancellationToken);
            // Keyed by local id, so each supplier's SourceId can be turned into that source's
            // DordaViaId for the request.
            var sourceById = sources.ToDictionary(x => x.Id, x => x);

            foreach (var supplier in suppliers)
            {
                // A supplier whose source row is not found is skipped without a log entry and
                // stays in the export set.
                if (!sourceById.TryGetValue(supplier.SourceId, out var source))
                    continue;

                // SourceId carries the remote source id. For example, a local source with Id 3 and
                // DordaViaId 7 is sent as 7.
                var request = new CreateSupplierRequest
                {
                    Name = supplier.Name,
                    SourceId = source.DordaViaId,
                    ErpId = supplier.ErpId,
                    ErpName = supplier.ErpName
                };

                // A supplier already linked is updated under its remote id, so no second remote
                // supplier is made; the reply then stands for that same id.
                var response = supplier.DordaViaId is not int linkedId
                    ? await _dordaViaClient.CreateSupplierAsync(request, cancellationToken)
                    : new ApiResponse<CreateSupplierResponse>
                    {
                        Success = (await _dordaViaClient.UpdateSupplierAsync(new UpdateSupplierRequest
                        {
                            Id = linkedId, Name = request.Name, SourceId = request.SourceId, ErpId = request.ErpId, ErpName = request.ErpName
                        }, cancellationToken)).Success,
                        Data = new CreateSupplierResponse { Id = linkedId }
                    };

                // For a linked row the stored id stays the same: a dirty row with DordaViaId 42
                // keeps 42, and only IsDirty changes. For a new row it becomes the id returned by
                // creation.
                if (response.Success && response.Data != null)
                {
                    supplier.DordaViaId = response.Data.Id;
                    supplier.IsDirty = false;
                    _supplierWriteRepository.Update(supplier);
                    await _unitOfWork.SaveAsync();
                    exportCount++;
                }
                else
                {
                    // On failure the row is not changed, so it stays unlinked or dirty.
                    _logger.LogWarning("Supplier export basarisiz. Id: {Id}, Name: {Name}", supplier.Id, supplier.Name);
                }
            }

            _logger.LogInformation("Supplier export tamamlandi. Toplam: {Count}", exportCount);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Supplier export sirasinda hata olustu");
        }
    }

    /// <summary>
    /// Any exception from the repository is logged and turned into null, so callers must be ready
    /// for null.
    /// </summary>
    public async Task<Supplier> GetById(int id, CancellationToken cancellationToken = default)
    {
        try
        {
            return await _supplierReadRepository.GetSingleAsync(x => x.Id == id);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Id degeri ile tedarikciyi bulamadi.");
            return null;
        }
    }

    /// <summary>
    /// Looks up by remote id rather than local key. As in GetById, an exception is logged and null
    /// is returned.
    /// </summary>
    public async Task<Supplier> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default)
    {
        try
        {
            return await _supplierReadRepository.GetSingleAsync(x => x.DordaViaId == dordaViaId);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "DordaVia degeri ile tedarikciyi bulamadi.");
            return null;
        }
    }
}
