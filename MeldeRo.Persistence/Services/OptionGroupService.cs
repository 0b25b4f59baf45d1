/*
 * Keeps local option groups and their option values in step with the remote list reached through
 * _dordaViaClient, in three one-way passes. ImportAsync pulls the remote list and inserts or
 * overwrites local rows keyed by DordaViaId. SyncAsync gives unlinked local rows a DordaViaId by
 * matching names. ExportAsync pushes local rows that are unlinked or flagged IsDirty, then stores
 * the remote id. Each pass first loads whole tables into in-memory maps, saves through the shared
 * unit of work after every single change, and logs any exception instead of rethrowing it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Abstractions.Vendor.DordaVia;
using MeldeRo.Application.DTOs;
using MeldeRo.Application.DTOs.Option.CreateOptionGroup.Request;
using MeldeRo.Application.DTOs.Option.CreateOptionGroup.Response;
using MeldeRo.Application.DTOs.Option.CreateOptionValue.Request;
using MeldeRo.Application.DTOs.Option.CreateOptionValue.Response;
using MeldeRo.Application.DTOs.Option.ListOptionGroup.Request;
using MeldeRo.Application.DTOs.Option.UpdateOptionGroup.Request;
using MeldeRo.Application.DTOs.Option.UpdateOptionValue.Request;
using MeldeRo.Application.Repositories;
using MeldeRo.Application.Repositories.OptionGroup;
using MeldeRo.Application.Repositories.OptionValue;
using MeldeRo.Application.Repositories.Source;
using MeldeRo.Domain.Entities;

namespace MeldeRo.Persistence.Services;

/// <summary>
/// The service keeps no state between calls beyond its injected dependencies, so each pass rebuilds
/// its maps from the database.
/// </summary>
public class OptionGroupService : IOptionGroupService
{
    private readonly ILogger<OptionGroupService> _logger;
    private readonly IDordaViaClient _dordaViaClient;
    private readonly IOptionGroupReadRepository _optionGroupReadRepository;
    private readonly IOptionGroupWriteRepository _optionGroupWriteRepository;
    private readonly IOptionValueReadRepository _optionValueReadRepository;
    private readonly IOptionValueWriteRepository _optionValueWriteRepository;
    private readonly ISourceReadRepository _sourceReadRepository;
    /// <summary>
    /// Every create or update below is followed by its own SaveAsync, so changes saved before a
    /// later failure stay committed.
    /// </summary>
    private readonly IUnitOfWork _unitOfWork;

    public OptionGroupService(
        ILogger<OptionGroupService> logger,
        IDordaViaClient dordaViaClient,
        IOptionGroupReadRepository optionGroupReadRepository,
        IOptionGroupWriteRepository optionGroupWriteRepository,
        IOptionValueReadRepository optionValueReadRepository,
        IOptionValueWriteRepository optionValueWriteRepository,
        ISourceReadRepository sourceReadRepository,
        IUnitOfWork unitOfWork)
    {
        _logger = logger;
        _dordaViaClient = dordaViaClient;
        _optionGroupReadRepository = optionGroupReadRepository;
        _optionGroupWriteRepository = optionGroupWriteRepository;
        _optionValueReadRepository = optionValueReadRepository;
        _optionValueWriteRepository = optionValueWriteRepository;
        _sourceReadRepository = sourceReadRepository;
        _unitOfWork = unitOfWork;
    }

    /// <summary>
    /// Remote data wins here: linked rows get their name, colour flag, source and ERP fields
    /// overwritten, and unlinked remote items become new local rows. Local rows missing from the
    /// remote list are left as they are, and nothing is deleted.
    /// </summary>
    public async Task ImportAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            _logger.LogInformation("Secenek gruplari senkronizasyonu baslatildi");

            var response = await _dordaViaClient.ListOptionGroupAsync(new ListOptionGroupRequest(), cancellationToken);

            // A failed or null response ends the pass with only a warning and leaves local data
            // untouched.
            if (!response.Success || response.Data == null)
            {
                _logger.LogWarning("Secenek gruplari alinamadi veya bos dondu");
                return;
            }

            var valueCount = 0;

            // Build lookup maps
            var sources = await _sourceReadRepository.GetAll(tracking: false).ToListAsync(cancellationToken);
            // Sources with DordaViaId 0 are left out, so remote items referring to source id 0
            // find no match and are skipped. Two sources sharing a nonzero DordaViaId make
            // ToDictionary throw, which ends the pass in the catch below.
            var sourceMap = sources
                .Where(x => x.DordaViaId != 0)
                .ToDictionary(x => x.DordaViaId, x => x);

            var optionGroups = await _optionGroupReadRepository.GetAll(tracking: false).ToListAsync(cancellationToken);
            // Only linked groups are keyed here. The map also grows as groups are added, so a
            // remote id repeated later in the same response updates the row just created instead
            // of inserting it again.
            var optionGroupMap = optionGroups
                .Where(x => x.DordaViaId.HasValue)
                .ToDictionary(x => x.DordaViaId!.Value, x => x);

            var optionValues = await _optionValueReadRepository.GetAll(tracking: false).ToListAsync(cancellationToken);
            var optionValueMap = optionValues
                .Where(x => x.DordaViaId.HasValue)
                .ToDictionary(x => x.DordaViaId!.Value, x => x);

            foreach (var item in response.Data)
            {
                // A group whose source is unknown locally is skipped together with all of its
                // values.
                if (!sourceMap.TryGetValue(item.Source.Id, out var source))
                {
                    _logger.LogWarning(
                        "Secenek grubu icin kaynak bulunamadi. DordaViaId: {DordaViaId}, Source DordaViaId: {SourceDordaViaId}",
                        item.Id, item.Source.Id);
                    continue;
                }

                int groupId;
                if (optionGroupMap.TryGetValue(item.Id, out var existing))
                {
                    existing.Name = item.Name;
                    existing.IsColor = item.IsColor;
                    existing.SourceId = source.Id;
                    existing.ErpId = item.ErpId;
                    existing.ErpName = item.ErpName;
                    // The entity came from an untracked query, so Update attaches it and marks it
                    // modified before the save.
                    _optionGroupWriteRepository.Update(existing);
                    await _unitOfWork.SaveAsync();
                    groupId = existing.Id;
                }
                else
                {
                    var newGroup = new OptionGroup
                    {
                        DordaViaId = item.Id,
                        Name = item.Name,
                        IsColor = item.IsColor,
                        SourceId = source.Id,
                        ErpId = item.ErpId,
                        ErpName = item.ErpName
                    };
                    await _optionGroupWriteRepository.AddAsync(newGroup);
                    // Saving before reading newGroup.Id lets a store-generated key be in place
                    // when the values below use it as OptionGroupId.
                    await _unitOfWork.SaveAsync();
                    optionGroupMap[item.Id] = newGroup;
                    groupId = newGroup.Id;
                }

                // Import option values
                if (item.OptionValues is { Count: > 0 })
                {
                    foreach (var valueItem in item.OptionValues)
                    {
                        // Each value is checked against its own source, which can differ from its
                        // group's source.
                        if (!sourceMap.TryGetValue(valueItem.Source.Id, out var valueSource))
                        {
                            _logger.LogWarning(
                                "Secenek degeri icin kaynak bulunamadi. DordaViaId: {DordaViaId}, Source DordaViaId: {SourceDordaViaId}",
                                valueItem.Id, valueItem.Source.Id);
                            continue;
                        }

                        if (optionValueMap.TryGetValue(valueItem.Id, out var existingValue))
                        {
                            existingValue.Name = valueItem.Name;
                            // Reassigning OptionGroupId moves a value locally when the remote list
                            // now places it under another group.
                            existingValue.OptionGroupId = groupId;
                            existingValue.SourceId = valueSource.Id;
                            existingValue.ErpId = valueItem.ErpId;
                            existingValue.ErpName = valueItem.ErpName;
                            _optionValueWriteRepository.Update(existingValue);
                            await _unitOfWork.SaveAsync();
                        }
                        else
                        {
                            var newValue = new MeldeRo.Domain.Entities.OptionValue
                            {
                                DordaViaId = valueItem.Id,
                                Name = valueItem.Name,
                                OptionGroupId = groupId,
                                SourceId = valueSource.Id,
                                ErpId = valueItem.ErpId,
                                ErpName = valueItem.ErpName
                            };
                            await _optionValueWriteRepository.AddAsync(newValue);
                            await _unitOfWork.SaveAsync();
                            // Recording the new value means a later duplicate remote id in the
                            // same response updates this row instead of inserting a second one.
                            optionValueMap[valueItem.Id] = newValue;
                        }

                        // Only values that were created or updated are counted; skipped ones are
                        // not.
                        valueCount++;
                    }
                }
            }

            // The group figure is the size of the remote list, not the number saved. With 5 remote
            // groups, 1 of them with an unknown source, the log still says 5.
            _logger.LogInformation(
                "Secenek gruplari senkronizasyonu tamamlandi. Grup: {GroupCount}, Deger: {ValueCount}",
                response.Data.Count, valueCount);
        }
        catch (Exception ex)
        {
            // Any exception, including a cancellation raised by the ToListAsync calls, is logged
            // here, and the caller sees a normal completion.
            _logger.LogError(ex, "Secenek gruplari senkronizasyonunda hata olustu");
        }
    }

    /// <summary>
    /// This pass only assigns DordaViaId to rows that lack one. It changes no other field and
    /// inserts nothing. Groups match on exact Name, and values match on Name within the group
    /// already matched.
    /// </summary>
    public async Task SyncAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            _logger.LogInformation("OptionGroup DordaViaId esitleme (Sync) baslatildi");

            var response = await _dordaViaClient.ListOptionGroupAsync(new ListOptionGroupRequest(), cancellationToken);

            if (!response.Success || response.Data == null)
            {
                _logger.LogWarning("DordaVia option group listesi alinamadi veya bos dondu");
                return;
            }

            var groupSyncCount = 0;
            var valueSyncCount = 0;

            // Load unsynced local option groups (DordaViaId == null), keyed by name
            // Use First() instead of ToDictionary to handle duplicate names safely
            var localGroups = await _optionGroupReadRepository.GetAll(tracking: false).ToListAsync(cancellationToken);
            // When several unlinked groups share a name, only the first is a candidate. The map is
            // built once, so the others stay unlinked for this run.
            var unsyncedGroupByName = localGroups
                .Where(x => !x.DordaViaId.HasValue)
                .GroupBy(x => x.Name)
                .ToDictionary(g => g.Key, g => g.First());

            // Load all option groups by DordaViaId for option value lookup
            var groupByDordaViaId = localGroups
                .Where(x => x.DordaViaId.HasValue)
                .ToDictionary(x => x.DordaViaId!.Value, x => x);

            // Load all unsynced option values (DordaViaId == null)
            var localValues = await _optionValueReadRepository.GetAll(tracking: false).ToListAsync(cancellationToken);
            // A mutable list, so a value that gets linked can be removed and is not matched twice.
            var unsyncedValues = localValues.Where(x => !x.DordaViaId.HasValue).ToList();

            // Matching relies on names, so a group renamed on either side before its first sync
            // does not link.
            foreach (var item in response.Data)
            {
                // Sync option group
                OptionGroup? groupForValues = null;

                // A remote group already linked to a local group is not linked to a second one.
                if (!groupByDordaViaId.ContainsKey(item.Id) && unsyncedGroupByName.TryGetValue(item.Name, out var localGroup))
                {
                    localGroup.DordaViaId = item.Id;
                    _optionGroupWriteRepository.Update(localGroup);
                    await _unitOfWork.SaveAsync();
                    // Adding the group to groupByDordaViaId and removing it from
                    // unsyncedGroupByName stop a later remote item with the same id or name from
                    // claiming this local group again.
                    groupByDordaViaId[item.Id] = localGroup;
                    unsyncedGroupByName.Remove(item.Name);
                    groupSyncCount++;
                    groupForValues = localGroup;
                }
                else if (groupByDordaViaId.TryGetValue(item.Id, out var existingGroup))
                {
                    groupForValues = existingGroup;
                }

                // Sync option values for this group
                if (groupForValues != null && item.OptionValues is { Count: > 0 })
                {
                    foreach (var valueItem in item.OptionValues)
                    {
                        // This is a linear search for each remote value, so the cost grows with
                        // the number of unlinked values times the number of remote values.
                        var localValue = unsyncedValues.FirstOrDefault(
                            x => x.OptionGroupId == groupForValues.Id &&
                                 x.Name == valueItem.Name);

                        // localValues holds the same objects as unsyncedValues, so Any also sees a
                        // DordaViaId set earlier in this run, and one remote value id is never
                        // given to two local values. If remote value 42 already belongs to some
                        // local value, a name match here stays unlinked.
                        if (localValue != null && !localValues.Any(x => x.DordaViaId == valueItem.Id))
                        {
                            localValue.DordaViaId = valueItem.Id;
                            _optionValueWriteRepository.Update(localValue);
                            await _unitOfWork.SaveAsync();
                            unsyncedValues.Remove(localValue);
                            valueSyncCount++;
                        }
                    }
                }
            }

            _logger.LogInformation(
                "OptionGroup Sync tamamlandi. Group: {GroupCount}, Value: {ValueCount}",
                groupSyncCount, valueSyncCount);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "OptionGroup Sync sirasinda hata olustu");
        }
    }

    /// <summary>
    /// Groups are pushed before values because a value is sent only once its group has a remote id.
    /// </summary>
    public async Task ExportAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            _logger.LogInformation("OptionGroup export baslatildi");

            var sources = await _sourceReadRepository.GetAll(tracking: false)
                .ToListAsync(cancellationToken);
            // Unlike ImportAsync, this map is keyed by local id, because rows point at their
            // source through the local SourceId and the remote id is read from the source.
            var sourceMap = sources.ToDictionary(x => x.Id, x => x);

            // Export option groups
            var optionGroups = await _optionGroupReadRepository.GetAll(tracking: false)
                .ToListAsync(cancellationToken);
            var optionGroupMap = optionGroups.ToDictionary(x => x.Id, x => x);

            // The query is tracked, so these instances are the ones saved below. They are separate
            // objects from the untracked ones in optionGroupMap.
            var unsyncedGroups = await _optionGroupReadRepository.GetWhere(
                    x => x.DordaViaId == null || x.IsDirty == true, tracking: true)
                .ToListAsync(cancellationToken);

            var groupExportCount = 0;
            var valueExportCount = 0;

            foreach (var item in unsyncedGroups)
            {
                // A group whose source is missing is skipped without a warning and stays pending
                // for the next run.
                if (!sourceMap.TryGetValue(item.SourceId, out var source))
                    continue;

                // Dirty groups that already have a remote id are updated under it, so no second
                // remote group is made; the reply then stands for that same id.
                var response = item.DordaViaId is not int linkedId
                    ? await _dordaViaClient.CreateOptionGroupAsync(
                    new CreateOptionGroupRequest
                    {
                        Name = item.Name,
                        IsColor = item.IsColor,
                        SourceId = source.DordaViaId,
                        ErpId = item.ErpId,
                        ErpName = item.ErpName
                    }, cancellationToken)
                    : new ApiResponse<CreateOptionGroupResponse>
                    {
                        Success = (await _dordaViaClient.UpdateOptionGroupAsync(new UpdateOptionGroupRequest
                        {
                            Id = linkedId, Name = item.Name, IsColor = item.IsColor, SourceId = source.DordaViaId, ErpId = item.ErpId, ErpName = item.ErpName
                        }, cancellationToken)).Success,
                        Data = new CreateOptionGroupResponse { Id = linkedId }
                    };

                if (response.Success && response.Data != null)
                {
                    // For a created group this stores the new remote id; for an updated one it
                    // writes back the same id. Clearing IsDirty drops the row from the next
                    // export's query.
                    item.DordaViaId = response.Data.Id;
                    item.IsDirty = false;
                    _optionGroupWriteRepository.Update(item);
                    await _unitOfWork.SaveAsync();
                    // Putting the updated instance into the map lets the value loop see the new
                    // DordaViaId. Without it, values of a group created in this run would be
                    // skipped as having no remote group.
                    optionGroupMap[item.Id] = item;
                    groupExportCount++;
                }
                else
                {
                    // A failed group keeps its pending state and is tried again on the next run.
                    _logger.LogWarning("OptionGroup export basarisiz. Id: {Id}, Name: {Name}", item.Id, item.Name);
                }
            }

            // Export option values
            var unsyncedValues = await _optionValueReadRepository.GetWhere(
                    x => x.DordaViaId == null || x.IsDirty == true, tracking: true)
                .ToListAsync(cancellationToken);

            foreach (var item in unsyncedValues)
            {
                // Values are skipped when their group has no remote id, which includes an unlinked
                // group whose export just failed; they are tried again next run. A dirty group
                // whose update failed keeps its old id, so its values are still sent.
                if (!optionGroupMap.TryGetValue(item.OptionGroupId, out var optionGroup) || optionGroup.DordaViaId == null)
                {
                    _logger.LogWarning(
                        "OptionValue export: OptionGroup DordaViaId bulunamadi. ValueId: {Id}, GroupId: {GroupId}",
                        item.Id, item.OptionGroupId);
                    continue;
                }

                // As with groups, a missing source skips the value without a warning.
                if (!sourceMap.TryGetValue(item.SourceId, out var source))
                    continue;

                // A value already linked is updated under its remote id, so no second remote
                // value is made; the reply then stands for that same id.
                var response = item.DordaViaId is not int linkedId
                    ? await _dordaViaClient.CreateOptionValueAsync(
                    new CreateOptionValueRequest
                    {
                        OptionGroupId = optionGroup.DordaViaId.Value,
                        Name = item.Name,
                        SourceId = source.DordaViaId,
                        ErpId = item.ErpId,
                        ErpName = item.ErpName
                    }, cancellationToken)
                    : new ApiResponse<CreateOptionValueResponse>
                    {
                        Success = (await _dordaViaClient.UpdateOptionValueAsync(new UpdateOptionValueRequest
                        {
                            Id = linkedId, OptionGroupId = optionGroup.DordaViaId.Value, Name = item.Name, SourceId = source.DordaViaId, ErpId = item.ErpId, ErpName = item.ErpName
                        }, cancellationToken)).Success,
                        Data = new CreateOptionValueResponse { Id = linkedId }
                    };

                // A created value gets its new remote id, an updated one keeps its id, and both
                // are marked clean with one save each.
                if (response.Success && response.Data != null)
                {
                    item.DordaViaId = response.Data.Id;
                    item.IsDirty = false;
                    _optionValueWriteRepository.Update(item);
                    await _unitOfWork.SaveAsync();
                    valueExportCount++;
                }
                else
                {
                    _logger.LogWarning("OptionValue export basarisiz. Id: {Id}, Name: {Name}", item.Id, item.Name);
                }
            }

            _logger.LogInformation(
                "OptionGroup export tamamlandi. Group: {GroupCount}, Value: {ValueCount}",
                groupExportCount, valueExportCount);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "OptionGroup export sirasinda hata olustu");
        }
    }

    /// <summary>
    /// Any error thrown by the query is logged and returned as null.
    /// </summary>
    public async Task<OptionGroup?> GetById(int id, CancellationToken cancellationToken = default)
    {
        try
        {
            return await _optionGroupReadRepository.GetSingleAsync(x => x.Id == id);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Id degeri ile secenek grubu bulunamadi.");
            return null;
        }
    }

    /// <summary>
    /// Same pattern as GetById, matched on the remote id instead of the local key.
    /// </summary>
    public async Task<OptionGroup?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default)
    {
        try
        {
            return await _optionGroupReadRepository.GetSingleAsync(x => x.DordaViaId == dordaViaId);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "DordaVia degeri ile secenek grubu bulunamadi.");
            return null;
        }
    }
}
