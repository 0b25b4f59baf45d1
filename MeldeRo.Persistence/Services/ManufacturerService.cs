/*
 * Keeps local manufacturer records in step with the DordaVia platform in three directions:
 * ImportAsync copies the remote list into local rows, SyncAsync links unlinked local rows to
 * remote items by name, and ExportAsync pushes unlinked or dirty local rows to the platform. All
 * three key records by DordaViaId, and each saves through the unit of work after every single
 * item, so work done before a failure stays committed. Running SyncAsync before ExportAsync lets
 * name-matched rows get linked instead of created again remotely. Every public method catches and
 * logs its own exceptions, so callers never see a failure.
 */
using Microsoft.Extensions.Logging;
using Microsoft.EntityFrameworkCore;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Abstractions.Vendor.DordaVia;
using MeldeRo.Application.DTOs;
using MeldeRo.Application.DTOs.Manufacturer.CreateManufacturer.Request;
using MeldeRo.Application.DTOs.Manufacturer.CreateManufacturer.Response;
using MeldeRo.Application.DTOs.Manufacturer.ListManufacturer.Request;
using MeldeRo.Application.DTOs.Manufacturer.UpdateManufacturer.Request;
using MeldeRo.Application.Repositories;
using MeldeRo.Application.Repositories.Manufacturer;
using MeldeRo.Application.Repositories.Source;
using MeldeRo.Domain.Entities;

namespace MeldeRo.Persistence.Services
{
    public class ManufacturerService : IManufacturerService
    {
        private readonly ILogger<ManufacturerService> _logger;
        private readonly IDordaViaClient _dordaViaClient;
        private readonly IManufacturerReadRepository _manufacturerReadRepository;
        private readonly IManufacturerWriteRepository _manufacturerWriteRepository;
        private readonly ISourceReadRepository _sourceReadRepository;
        /// <summary>
        /// Shared by all write paths; each SaveAsync here commits whatever the write repository has
        /// staged so far.
        /// </summary>
        private readonly IUnitOfWork _unitOfWork;

        public ManufacturerService(
            ILogger<ManufacturerService> logger,
            IDordaViaClient dordaViaClient,
            IManufacturerReadRepository manufacturerReadRepository,
            IManufacturerWriteRepository manufacturerWriteRepository,
            ISourceReadRepository sourceReadRepository,
            IUnitOfWork unitOfWork)
        {
            _logger = logger;
            _dordaViaClient = dordaViaClient;
            _manufacturerReadRepository = manufacturerReadRepository;
            _manufacturerWriteRepository = manufacturerWriteRepository;
            _sourceReadRepository = sourceReadRepository;
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// The remote list is treated as the truth for name, source and ERP fields. Local rows
        /// missing from the response are left untouched, and nothing is deleted.
        /// </summary>
        public async Task ImportAsync(
            CancellationToken cancellationToken = default)
        {
            try
            {
                _logger.LogInformation("Uretici firmalari senkronizasyonu baslatildi");

                var response = await _dordaViaClient.ListManufacturerAsync(
                    new ListManufacturerRequest(),
                    cancellationToken);

                // A failed call or null data returns before any read or write. An empty list
                // passes through and only logs a total of zero.
                if (!response.Success || response.Data == null)
                {
                    _logger.LogWarning(
                        "Uretici firmalari alinamadi veya bos dondu");

                    return;
                }

                var sources = await _sourceReadRepository
                    .GetAll()
                    .ToListAsync(cancellationToken);

                // Sources with DordaViaId 0 are dropped, so they are treated as never linked to
                // the platform. ToDictionary throws if two sources share a nonzero DordaViaId, and
                // the catch then ends the whole import.
                var sourceMap = sources
                    .Where(x => x.DordaViaId != 0)
                    .ToDictionary(
                        x => x.DordaViaId,
                        x => x);

                var manufacturers = await _manufacturerReadRepository
                    .GetAll()
                    .ToListAsync(cancellationToken);

                // Only linked manufacturers are keyed. A duplicate DordaViaId throws here as well,
                // so it aborts the import before any item is written.
                var manufacturerMap = manufacturers
                    .Where(x => x.DordaViaId.HasValue)
                    .ToDictionary(
                        x => x.DordaViaId!.Value,
                        x => x);

                foreach (var item in response.Data)
                {
                    // Items whose platform source has no linked local source are skipped. For
                    // example, an item with Source.Id 7 is logged and not stored when no local
                    // source has DordaViaId 7.
                    if (!sourceMap.TryGetValue(item.Source.Id, out var source))
                    {
                        _logger.LogWarning(
                            "Uretici icin kaynak bulunamadi. DordaViaId: {DordaViaId}, Source DordaViaId: {SourceDordaViaId}",
                            item.Id,
                            item.Source.Id);

                        continue;
                    }

                    // Matching is by remote id only, never by name, so a renamed remote
                    // manufacturer updates the same local row.
                    if (manufacturerMap.TryGetValue(
                        item.Id,
                        out var existingManufacturer))
                    {
                        existingManufacturer.Name = item.Name;
                        existingManufacturer.SourceId = source.Id;
                        existingManufacturer.ErpId =
                            item.ErpId;

                        existingManufacturer.ErpName =
                            item.ErpName;

                        _manufacturerWriteRepository.Update(
                            existingManufacturer);

                        // Saving per item means an exception on a later item leaves the earlier
                        // updates in place.
                        await _unitOfWork.SaveAsync();
                    }
                    else
                    {
                        var newManufacturer = new Domain.Entities.Manufacturer
                        {
                            DordaViaId = item.Id,
                            Name = item.Name,
                            SourceId = source.Id,
                            ErpId = item.ErpId,
                            ErpName = item.ErpName
                        };

                        await _manufacturerWriteRepository.AddAsync(
                            newManufacturer);
                        await _unitOfWork.SaveAsync();
                        // Adding the new row to the map makes a repeated id later in the same
                        // response update this row instead of inserting a second one.
                        manufacturerMap[item.Id] = newManufacturer;
                    }
                }

                // The count is the number of items received, including any skipped for a missing
                // source.
                _logger.LogInformation(
                    "Uretici firmalari senkronizasyonu tamamlandi. Toplam: {Count}",
                    response.Data.Count);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex,
                    "Uretici firmalari senkronizasyonunda hata olustu");
            }
        }

        /// <summary>
        /// Only sets DordaViaId on local rows that have none; names, sources and ERP fields are not
        /// changed here.
        /// </summary>
        public async Task SyncAsync(
            CancellationToken cancellationToken = default)
        {
            try
            {
                _logger.LogInformation("Manufacturer DordaViaId esitleme (Sync) baslatildi");

                var response = await _dordaViaClient.ListManufacturerAsync(
                    new ListManufacturerRequest(),
                    cancellationToken);

                if (!response.Success || response.Data == null)
                {
                    _logger.LogWarning("DordaVia manufacturer listesi alinamadi veya bos dondu");
                    return;
                }

                int syncCount = 0;

                var localManufacturers = await _manufacturerReadRepository
                    .GetWhere(x => x.DordaViaId == null)
                    .ToListAsync(cancellationToken);

                // Names are compared exactly, with the default case-sensitive comparer, so "Acme"
                // and "ACME" do not match. When several unlinked rows share a name, only the first
                // one from the query can be linked and the rest stay unlinked.
                var manufacturerByName = localManufacturers
                    .GroupBy(x => x.Name)
                    .ToDictionary(g => g.Key, g => g.First());

                // A remote item already linked to a local record is not linked to a second one.
                var linkedIds = await _manufacturerReadRepository
                    .GetWhere(x => x.DordaViaId != null)
                    .Select(x => x.DordaViaId!.Value)
                    .ToListAsync(cancellationToken);

                foreach (var remote in response.Data)
                {
                    // linkedIds is loaded once and not updated inside the loop. The removal below
                    // is what stops one local row from taking two remote ids.
                    if (!linkedIds.Contains(remote.Id) && manufacturerByName.TryGetValue(remote.Name, out var local))
                    {
                        local.DordaViaId = remote.Id;
                        _manufacturerWriteRepository.Update(local);
                        await _unitOfWork.SaveAsync();

                        // Without this removal, a second remote item with the same name would
                        // overwrite the id just assigned to this row.
                        manufacturerByName.Remove(remote.Name);
                        syncCount++;
                    }
                }

                _logger.LogInformation("Manufacturer Sync tamamlandi. Eslestirilen: {Count}", syncCount);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Manufacturer Sync sirasinda hata olustu");
            }
        }

        /// <summary>
        /// Picks rows never sent to the platform or marked dirty. Tracking is requested so the
        /// entities changed below are the ones the context saves.
        /// </summary>
        public async Task ExportAsync(
            CancellationToken cancellationToken = default)
        {
            try
            {
                _logger.LogInformation("Manufacturer export baslatildi");

                var manufacturers = await _manufacturerReadRepository
                    .GetWhere(
                        x =>
                            x.DordaViaId == null ||
                            x.IsDirty == true,
                        tracking: true)
                    .ToListAsync(cancellationToken);

                // No rows qualify, so the source table is not read and nothing is logged as
                // exported.
                if (manufacturers.Count == 0)
                {
                    _logger.LogInformation("Export edilecek manufacturer bulunamadi");
                    return;
                }

                int exportCount = 0;
                var sources = await _sourceReadRepository
                    .GetAll()
                    .ToListAsync(cancellationToken);

                // Keyed by local Id here, unlike ImportAsync, which keys sources by DordaViaId.
                var sourceById = sources.ToDictionary(x => x.Id, x => x);

                foreach (var item in manufacturers)
                {
                    // A row whose source is missing is skipped without a warning. It keeps its
                    // state, so it is picked up again on the next run.
                    if (!sourceById.TryGetValue(item.SourceId, out var sourceEntity))
                        continue;

                    // The platform expects its own source id, so the local SourceId is translated
                    // through the source's DordaViaId. That value can be 0 for an unlinked source.
                    var request = new CreateManufacturerRequest
                    {
                        Name = item.Name,
                        SourceId = sourceEntity.DordaViaId,
                        ErpId = item.ErpId,
                        ErpName = item.ErpName
                    };

                    // Dirty records that are already linked are updated under their remote id, so
                    // no second remote manufacturer is made; the reply then stands for that same id.
                    var response = item.DordaViaId is not int linkedId
                        ? await _dordaViaClient.CreateManufacturerAsync(
                            request,
                            cancellationToken)
                        : new ApiResponse<CreateManufacturerResponse>
                        {
                            Success = (await _dordaViaClient.UpdateManufacturerAsync(new UpdateManufacturerRequest
                            {
                                Id = linkedId, Name = request.Name, SourceId = request.SourceId, ErpId = request.ErpId, ErpName = request.ErpName
                            }, cancellationToken)).Success,
                            Data = new CreateManufacturerResponse { Id = linkedId }
                        };

                    // On success the returned id is stored and IsDirty is cleared, so the next
                    // export skips this row. On the update path this writes the same id back. A
                    // failure leaves the row as it was, so it is retried next run.
                    if (response.Success &&
                        response.Data != null)
                    {
                        item.DordaViaId = response.Data.Id;
                        item.IsDirty = false;

                        _manufacturerWriteRepository.Update(item);
                        await _unitOfWork.SaveAsync();

                        exportCount++;
                    }
                    else
                    {
                        _logger.LogWarning(
                            "Manufacturer export basarisiz. Id: {Id}, Name: {Name}",
                            item.Id,
                            item.Name);
                    }
                }

                _logger.LogInformation(
                    "Manufacturer export tamamlandi. Toplam: {Count}",
                    exportCount);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex,
                    "Manufacturer export sirasinda hata olustu");
            }
        }

        /// <summary>
        /// Any exception is logged and turned into null, so a null result may come from an error
        /// rather than a missing row. The cancellation token is not passed to the repository.
        /// </summary>
        public async Task<Manufacturer?> GetById(int id, CancellationToken cancellationToken = default)
        {
            try
            {
                return await _manufacturerReadRepository.GetSingleAsync(x => x.Id == id);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Id degeri ile uretici firmasini bulamadi.");
                return null;
            }
        }

        /// <summary>
        /// DordaViaId is compared as nullable, so unlinked rows never match. The cancellation token
        /// is not passed to the repository.
        /// </summary>
        public async Task<Manufacturer?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default)
        {
            try
            {
                return await _manufacturerReadRepository.GetSingleAsync(x => x.DordaViaId == dordaViaId);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "DordaVia degeri ile uretici firmasini bulamadi.");
                return null;
            }
        }
    }
}
