/*
 * Maps districts keyed by DordaViaId onto local District rows, and finds them by local Id or by
 * DordaViaId. A write first resolves the parent city through its own DordaViaId. It then goes
 * through the write repository and a unit-of-work save. Every method catches exceptions, logs them
 * and returns null.
 */
using Microsoft.Extensions.Logging;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Repositories;
using MeldeRo.Application.Repositories.City;
using MeldeRo.Application.Repositories.District;
using MeldeRo.Domain.Entities;

namespace MeldeRo.Persistence.Services;

public class DistrictService(
    ILogger<DistrictService> logger,
    IDistrictReadRepository districtReadRepository,
    IDistrictWriteRepository districtWriteRepository,
    ICityReadRepository cityReadRepository,
    IUnitOfWork unitOfWork) : IDistrictService
{
    /// <summary>
    /// Upsert keyed on DordaViaId. It returns null both when the city is unknown and when anything
    /// throws, so callers cannot tell those cases apart.
    /// </summary>
    public async Task<District?> CreateAsync(int dordaViaId, string name, int cityDordaViaId, CancellationToken cancellationToken = default)
    {
        try
        {
            // The city is looked up by its external id, not by a local CityId. The district's
            // CityId is then set from the found city's local Id.
            City? city = await cityReadRepository.GetSingleAsync(x => x.DordaViaId == cityDordaViaId);
            if (city is null)
            {
                logger.LogWarning("District CreateAsync: City bulunamadi. CityDordaViaId: {Id}", cityDordaViaId);
                return null;
            }

            // An existing district with the same DordaViaId is renamed and re-parented, possibly
            // moved to another city, instead of being duplicated.
            District? existing = await districtReadRepository.GetSingleAsync(x => x.DordaViaId == dordaViaId);
            if (existing is not null)
            {
                existing.Name = name;
                existing.CityId = city.Id;
                districtWriteRepository.Update(existing);
                // SaveAsync is awaited before returning, so a save failure lands in the catch
                // below and the caller sees null instead of the entity.
                await unitOfWork.SaveAsync();
                return existing;
            }

            District district = new() { DordaViaId = dordaViaId, Name = name, CityId = city.Id };
            await districtWriteRepository.AddAsync(district);
            // A new district is returned only after the save completes. If AddAsync or the save
            // throws, the method returns null, as in the catch below.
            await unitOfWork.SaveAsync();
            return district;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "District CreateAsync hatasi. DordaViaId: {Id}", dordaViaId);
            return null;
        }
    }

    public async Task<District?> GetById(int id, CancellationToken cancellationToken = default)
    {
        try
        {
            // A null result means either that no district has this Id or that the query failed,
            // because the catch also yields null. GetByDordaViaId below behaves the same way.
            return await districtReadRepository.GetSingleAsync(x => x.Id == id);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Id degeri ile ilce bulunamadi.");
            return null;
        }
    }

    public async Task<District?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default)
    {
        try
        {
            return await districtReadRepository.GetSingleAsync(x => x.DordaViaId == dordaViaId);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "DordaVia degeri ile ilce bulunamadi.");
            return null;
        }
    }
}
