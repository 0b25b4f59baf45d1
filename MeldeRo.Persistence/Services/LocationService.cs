/*
 * Copies ERP codes and names onto existing Country, City and District rows and never creates rows.
 * Each incoming location's descriptions are matched against local names. All three tables are read
 * once into memory. Each location then walks country, city and district, with each lookup limited
 * to the parent's id and compared by a Turkish-aware, case-insensitive equality. Each changed
 * entity is updated and saved at once, update counters are logged at the end, and any exception is
 * logged and not rethrown.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.DTOs.Erp;
using MeldeRo.Application.Repositories;
using MeldeRo.Application.Repositories.City;
using MeldeRo.Application.Repositories.Country;
using MeldeRo.Application.Repositories.District;
using MeldeRo.Domain.Entities;
using System.Globalization;

namespace MeldeRo.Persistence.Services;

public class LocationService(
    ILogger<LocationService> logger,
    ICountryReadRepository countryReadRepository,
    ICountryWriteRepository countryWriteRepository,
    ICityReadRepository cityReadRepository,
    ICityWriteRepository cityWriteRepository,
    IDistrictReadRepository districtReadRepository,
    IDistrictWriteRepository districtWriteRepository,
    IUnitOfWork unitOfWork) : ILocationService
{
    // Türkçe i/ı karakterlerini normalize edip ASCII benzerliğini garanti altına alıyoruz
    private static string NormalizeTurkish(string? s)
    {
        // Null, empty and whitespace strings all become empty, so TurkishEquals treats null and "
        // " as equal. Only İ and ı are remapped, so ordinal ignore-case can match them: "İZMİR"
        // becomes "IZMIR", which equals "izmir".
        if (string.IsNullOrWhiteSpace(s)) return string.Empty;
        return s.Trim().Replace('İ', 'I').Replace('ı', 'i');
    }

    private static readonly CultureInfo TurkishCulture = new CultureInfo("tr-TR");

    private static bool TurkishEquals(string? a, string? b)
    {
        return string.Equals(NormalizeTurkish(a), NormalizeTurkish(b), StringComparison.OrdinalIgnoreCase);
    }

    public async Task SyncLocationsAsync(List<ErpLocation> locations, CancellationToken cancellationToken = default)
    {
        logger.LogInformation("SyncLocationsAsync baslatildi. {Count} lokasyon alindi", locations.Count);

        // Each counter grows once per update and save. If two locations carry different values for
        // the same row, that row is counted twice.
        int countryCount = 0, cityCount = 0, districtCount = 0;

        try
        {
            // The tables are read untracked, and every lookup below runs against these lists.
            // Edits to list entries stay in the lists, so a later location for the same row
            // compares against the updated values and skips the save.
            List<Country> countries = await countryReadRepository.GetAll(tracking: false).ToListAsync(cancellationToken);
            List<City> cities = await cityReadRepository.GetAll(tracking: false).ToListAsync(cancellationToken);
            List<District> districts = await districtReadRepository.GetAll(tracking: false).ToListAsync(cancellationToken);

            // This is decided once for the whole batch. If any location has a district
            // description, districts are matched by name per location. Otherwise every district of
            // each matched city gets its own Name as ErpCode and ErpName.
            bool hasDistricts = locations.Any(l => !string.IsNullOrWhiteSpace(l.DistrictDescription));

            // Used only in the flat branch, so each city's districts are rewritten at most once,
            // however many locations name that city.
            HashSet<int> syncedCityIds = [];

            foreach (ErpLocation loc in locations)
            {
                // COUNTRY
                if (!string.IsNullOrWhiteSpace(loc.CountryDescription))
                {
                    // Countries are matched on Name, while ErpName stores the incoming
                    // description. A location with a blank or unknown country is skipped entirely.
                    Country? country = countries.FirstOrDefault(x => TurkishEquals(x.Name, loc.CountryDescription));

                    if (country is null)
                    {
                        logger.LogWarning("Country bulunamadi: {Name}", loc.CountryDescription);
                        continue;
                    }
                    // Differences in case or in i/ı do not count as changes: a stored ErpCode "tr"
                    // against an incoming "TR" causes no update.
                    bool countryNeedsUpdate = !TurkishEquals(country.ErpCode, loc.CountryCode) || !TurkishEquals(country.ErpName, loc.CountryDescription);
                    if (countryNeedsUpdate)
                    {
                            country.ErpCode = loc.CountryCode?.Trim();
                            country.ErpName = loc.CountryDescription.Trim();
                            countryWriteRepository.Update(country);
                            await unitOfWork.SaveAsync();
                            countryCount++;
                    }

                    // CITY
                    if (!string.IsNullOrWhiteSpace(loc.CityDescription))
                    {
                        // The city must belong to the matched country, so two countries with a
                        // city of the same name do not collide.
                        City? city = cities
                            .Where(x => x.CountryId == country.Id)
                            .FirstOrDefault(x => TurkishEquals(x.Name, loc.CityDescription));

                        if (city is null)
                        {
                            logger.LogWarning("City bulunamadi: {Name} (Country: {Country})", loc.CityDescription, loc.CountryDescription);
                            continue;
                        }

                        bool cityNeedsUpdate = false;

                        if (!TurkishEquals(city.ErpCode, loc.CityCode) || !TurkishEquals(city.ErpName, loc.CityDescription))
                        {
                            city.ErpCode = loc.CityCode?.Trim();
                            city.ErpName = loc.CityDescription.Trim();
                            cityNeedsUpdate = true;
                        }

                        // A null StateDescription stores a null StateName. It also compares equal
                        // to a stored empty one, so that pair causes no update.
                        if (!TurkishEquals(city.StateCode, loc.StateCode) || !TurkishEquals(city.StateName, loc.StateDescription))
                        {
                            city.StateCode = loc.StateCode?.Trim();
                            city.StateName = loc.StateDescription?.Trim();
                            cityNeedsUpdate = true;
                        }

                        if (cityNeedsUpdate)
                        {
                            cityWriteRepository.Update(city);
                            await unitOfWork.SaveAsync();
                            cityCount++;
                        }

                        // DISTRICT
                        if (hasDistricts)
                        {
                            // Such a location has still updated its country and city above. Only
                            // its district step is skipped.
                            if (string.IsNullOrWhiteSpace(loc.DistrictDescription)) continue;

                            // İl → İlçe katmanlı yapı
                            District? district = districts
                                .Where(x => x.CityId == city.Id)
                                .FirstOrDefault(x => TurkishEquals(x.Name, loc.DistrictDescription));

                            if (district is null)
                            {
                                logger.LogWarning("District bulunamadi: {Name} (City: {City})", loc.DistrictDescription, loc.CityDescription);
                                continue;
                            }

                            // Only the ERP fields are written; the district's Name is left as it
                            // is.
                            if (TurkishEquals(district.ErpCode, loc.DistrictCode) && TurkishEquals(district.ErpName, loc.DistrictDescription)) continue;
                            district.ErpCode = loc.DistrictCode?.Trim();
                            district.ErpName = loc.DistrictDescription.Trim();
                            districtWriteRepository.Update(district);
                            await unitOfWork.SaveAsync();
                            districtCount++;
                        }
                        else
                        {
                            if (!syncedCityIds.Add(city.Id)) continue;

                            bool anyChanged = false;
                            foreach (District? district in districts.Where(x => x.CityId == city.Id).ToList())
                            {
                                // İl → İlçe düz yapı: ErpCode = Name
                                if (TurkishEquals(district.ErpCode, district.Name) &&
                                    TurkishEquals(district.ErpName, district.Name)) continue;

                                // The district's own Name is copied into both fields. Changes are
                                // collected, and one SaveAsync per city runs after the loop,
                                // guarded by anyChanged.
                                district.ErpCode = district.Name;
                                district.ErpName = district.Name;
                                districtWriteRepository.Update(district);
                                districtCount++;
                                anyChanged = true;
                            }

                            if (anyChanged)
                            {
                                await unitOfWork.SaveAsync();
                            }
                        }
                    }
                }
            }

            logger.LogInformation(
                "SyncLocationsAsync tamamlandi. Country: {Country}, City: {City}, District: {District}",
                countryCount, cityCount, districtCount
            );
        }
        catch (Exception ex)
        {
            // The caller gets no exception and the summary line is not logged. Updates saved
            // before the failure are not undone here.
            logger.LogError(ex, "SyncLocationsAsync sirasinda hata olustu");
        }
    }
}
