/*
 * Synchronises stored sources with the DordaVia platform and looks up single sources. ImportAsync
 * loads all stored sources once into a map keyed by platform id, then fetches each source type in
 * turn. Each returned item renames its matching source or inserts a new one, with a save after
 * every item. The lookups return null when the query throws.
 */
using Microsoft.Extensions.Logging;
using Microsoft.EntityFrameworkCore;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Abstractions.Vendor.DordaVia;
using MeldeRo.Application.DTOs.Source.ListSource.Request;
using MeldeRo.Application.Repositories;
using MeldeRo.Application.Repositories.Source;
using Source = MeldeRo.Domain.Entities.Source;

namespace MeldeRo.Persistence.Services;

public class SourceService(
    ILogger<SourceService> logger,
    IDordaViaClient dordaViaClient,
    ISourceReadRepository sourceReadRepository,
    ISourceWriteRepository sourceWriteRepository,
    IUnitOfWork unitOfWork
) : ISourceService
{
    public async Task ImportAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            logger.LogInformation("Kaynaklar senkronizasyonu baslatildi");

            // The source type ids queried, in this order, each with its own client call.
            var sourceTypeIds = new[] { 2, 3, 4 };

            // Counts items received across successful responses, with updates and inserts counted
            // alike.
            var totalCount = 0;

            var existingSources = await sourceReadRepository.GetAll(false)
                .ToListAsync(cancellationToken);

            // Records with DordaViaId 0 are left out; ToDictionary throws if two stored records
            // share a non-zero platform id, which aborts the whole import.
            var sourceMap = existingSources
                .Where(x => x.DordaViaId != 0)
                .ToDictionary(x => x.DordaViaId, x => x);

            foreach (var sourceTypeId in sourceTypeIds)
            {
                var response = await dordaViaClient.ListSourceAsync(
                    new ListSourceRequest
                    {
                        SourceTypeId = sourceTypeId
                    },
                    cancellationToken
                );

                // A failed response, or one with no data, skips only this source type; the
                // remaining types are still fetched.
                if (!response.Success || response.Data == null)
                {
                    logger.LogWarning(
                        "Kaynaklar alinamadi veya bos dondu. SourceTypeId: {SourceTypeId}",
                        sourceTypeId
                    );

                    continue;
                }

                foreach (var item in response.Data)
                {
                    if (sourceMap.TryGetValue(item.Id, out var existingSource))
                    {
                        existingSource.Name = item.Name;

                        sourceWriteRepository.Update(existingSource);
                        // Saving per item means items already saved stay committed if a later one
                        // throws and the catch ends the import.
                        await unitOfWork.SaveAsync();
                    }
                    else
                    {
                        var newSource = new Source
                        {
                            DordaViaId = item.Id,
                            Name = item.Name
                        };

                        await sourceWriteRepository.AddAsync(newSource);
                        await unitOfWork.SaveAsync();

                        // Putting the new entity in the map makes any repeat of item.Id, here or
                        // in a later type's response, update this record instead of inserting a
                        // duplicate.
                        sourceMap[item.Id] = newSource;
                    }
                }

                // Example: 5 items for type 2, a failure for type 3 and 4 items for type 4 give a
                // total of 9.
                totalCount += response.Data.Count;
            }

            logger.LogInformation(
                "Kaynaklar senkronizasyonu tamamlandi. Toplam: {Count}",
                totalCount
            );
        }
        catch (Exception exception)
        {
            // Exceptions are logged and not rethrown, so callers see the import return normally
            // even after a failure part way through.
            logger.LogError(exception, "Kaynaklar senkronizasyonunda hata olustu");
        }
    }
    
    public async Task<Source?> GetById(int id, CancellationToken cancellationToken = default)
    {
        try
        {
            return await sourceReadRepository
                .GetSingleAsync(x => x.Id == id, tracking: true);
        }
        catch (Exception exception)
        {
            logger.LogError(exception, "Id degeri ile kaynak bulunamadi.");

            return null;
        }
    }
    
    public async Task<Source?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default)
    {
        try
        {
            return await sourceReadRepository
                .GetSingleAsync(x => x.DordaViaId == dordaViaId, tracking: true);
        }
        catch (Exception exception)
        {
            logger.LogError(exception, "DordaVia degeri ile kaynak bulunamadi.");

            return null;
        }
    }
}
