/*
 * Stores and reads City rows identified by an external DordaViaId, and links each city to a
 * country that must already be stored. CreateAsync first resolves the country, then looks for the
 * city, and either changes that row or adds a new one before committing through the shared unit of
 * work. GetById and GetByDordaViaId only read from the city repository. All three methods share
 * the injected repositories and unit of work and hold no other state.
 */
using Microsoft.Extensions.Logging;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Repositories;
using MeldeRo.Application.Repositories.City;
using MeldeRo.Application.Repositories.Country;
using MeldeRo.Domain.Entities;

namespace MeldeRo.Persistence.Services
{
    /// <summary>
    /// Upserts and looks up cities keyed by the external DordaViaId; every failure is logged and
    /// returned as null rather than thrown.
    /// </summary>
    public class CityService : ICityService
    {
        private readonly ILogger<CityService> _logger;
        private readonly ICityReadRepository _cityReadRepository;
        private readonly ICityWriteRepository _cityWriteRepository;

        /// <summary>
        /// Used only by CreateAsync, to turn the caller's countryDordaViaId into the local
        /// Country.Id stored on the city.
        /// </summary>
        private readonly ICountryReadRepository _countryReadRepository;

        private readonly IUnitOfWork _unitOfWork;

        public CityService(ILogger<CityService> logger, ICityReadRepository cityReadRepository, ICityWriteRepository cityWriteRepository, ICountryReadRepository countryReadRepository, IUnitOfWork unitOfWork)
        {
            _logger = logger;
            _cityReadRepository = cityReadRepository;
            _cityWriteRepository = cityWriteRepository;
            _countryReadRepository = countryReadRepository;
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Returns the stored city, or null in three cases: the country is unknown, a repository
        /// call throws, or the save throws. The caller can only tell these apart from the logs. For
        /// example, with a stored city whose DordaViaId is 5 and named "A", calling CreateAsync(5,
        /// "B", 3) renames that row to "B" and points it at the country whose DordaViaId is 3. No
        /// second row is added.
        /// </summary>
        public async Task<City?> CreateAsync(int dordaViaId, string name, int countryDordaViaId, CancellationToken cancellationToken = default)
        {
            try
            {

                // The country must already be stored: a city is linked by the local Country.Id, so
                // an unknown countryDordaViaId yields null and nothing is written.
                var country = await _countryReadRepository.GetSingleAsync(
                    x => x.DordaViaId == countryDordaViaId);

                if (country == null)
                {
                    _logger.LogWarning("City CreateAsync: Country bulunamadi. CountryDordaViaId: {Id}", countryDordaViaId);
                    return null;
                }

                // An existing city with the same DordaViaId is overwritten, including its country,
                // so calling twice with the same id never creates a duplicate row.
                var existing = await _cityReadRepository.GetSingleAsync(x => x.DordaViaId == dordaViaId);

                if (existing != null)
                {
                    existing.Name = name;
                    existing.CountryId = country.Id;
                    _cityWriteRepository.Update(existing);
                    // Both branches commit at once, so each call to CreateAsync writes on its own
                    // and is not batched with other calls.
                    await _unitOfWork.SaveAsync();
                    return existing;
                }

                // CountryId is the local key found above, not countryDordaViaId, so the two ids
                // are never mixed in the stored row.
                var newCity = new City
                {
                    DordaViaId = dordaViaId,
                    Name = name,
                    CountryId = country.Id
                };
                await _cityWriteRepository.AddAsync(newCity);
                await _unitOfWork.SaveAsync();
                return newCity;
            }
            catch (Exception ex)
            {
                // The catch also covers failures in SaveAsync, so an error on insert or update
                // comes back as null rather than as an exception.
                _logger.LogError(ex, "City CreateAsync hatasi. DordaViaId: {Id}", dordaViaId);
                return null;
            }
        }

        /// <summary>
        /// Looks up by the local key. Null means either no row matches or the query threw; only the
        /// error case is logged.
        /// </summary>
        public async Task<City?> GetById(int id, CancellationToken cancellationToken = default)
        {
            try
            {
                return await _cityReadRepository.GetSingleAsync(x => x.Id == id);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Id degeri ile sehir bulunamadi.");
                return null;
            }
        }

        /// <summary>
        /// Same as GetById but matched on the external id. A thrown error and a missing row both
        /// give null.
        /// </summary>
        public async Task<City?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default)
        {
            try
            {
                return await _cityReadRepository.GetSingleAsync(x => x.DordaViaId == dordaViaId);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "DordaVia degeri ile sehir bulunamadi.");
                return null;
            }

        }
    }
}
