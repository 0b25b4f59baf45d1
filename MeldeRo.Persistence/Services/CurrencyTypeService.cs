/*
 * Pulls the currency type list from the DordaVia client and upserts it into local storage. It also
 * offers lookups by local id and by DordaViaId. ImportAsync loads every stored row once and builds
 * a DordaViaId map from them. It then walks the response, updating matched rows and adding
 * unmatched ones, and saves after each item. The map is extended as rows are added, so later items
 * in the same response see the new rows.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Abstractions.Vendor.DordaVia;
using MeldeRo.Application.Repositories;
using MeldeRo.Application.Repositories.CurrencyType;
using MeldeRo.Domain.Entities;
using System;
using System.Threading.Tasks;

namespace MeldeRo.Persistence.Services
{
    /// <summary>
    /// Imports currency types from DordaVia, matching stored rows by DordaViaId in memory rather than
    /// querying per item.
    /// </summary>
    public class CurrencyTypeService : ICurrencyTypeService
    {
        private readonly ILogger<CurrencyTypeService> _logger;
        private readonly IDordaViaClient _dordaViaClient;
        private readonly ICurrencyTypeReadRepository _currencyTypeReadRepository;
        private readonly ICurrencyTypeWriteRepository _currencyTypeWriteRepository;
        private readonly IUnitOfWork _unitOfWork;

        public CurrencyTypeService(ILogger<CurrencyTypeService> logger, IDordaViaClient dordaViaClient, ICurrencyTypeReadRepository currencyTypeReadRepository, ICurrencyTypeWriteRepository currencyTypeWriteRepository, IUnitOfWork unitOfWork)
        {
            _logger = logger;
            _dordaViaClient = dordaViaClient;
            _currencyTypeReadRepository = currencyTypeReadRepository;
            _currencyTypeWriteRepository = currencyTypeWriteRepository;
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Returns nothing and never throws, because failures are only logged. Each item is saved
        /// on its own. If an error occurs at the third of five items, the first two stay committed
        /// and the rest are skipped.
        /// </summary>
        public async Task ImportAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                _logger.LogInformation("Para birimi turleri senkronizasyonu baslatildi");

                var response = await _dordaViaClient.ListCurrencyTypeAsync(cancellationToken);

                // A failed call or null data ends the import before storage is read. An empty list
                // still runs and logs a total of 0.
                if (!response.Success || response.Data == null)
                {
                    _logger.LogWarning("Para birimi turleri alinamadi veya bos dondu");
                    return;
                }

                var allCurrencyTypes = await _currencyTypeReadRepository.GetAll(false).ToListAsync(cancellationToken);
                // Rows with DordaViaId 0 are left out of the map, so they are never matched or
                // updated by an import. ToDictionary throws on two stored rows sharing a non-zero
                // DordaViaId, which aborts the whole import.
                var currencyTypeMap = allCurrencyTypes.Where(x => x.DordaViaId != 0).ToDictionary(x => x.DordaViaId, x => x);

                foreach (var item in response.Data)
                {
                    // The incoming item.Id is the DordaVia id, so it is compared with the stored
                    // DordaViaId and not with the local Id.
                    if (currencyTypeMap.TryGetValue(item.Id, out var existing))
                    {
                        existing.Name = item.Name;
                        existing.Code = item.Code;
                        _currencyTypeWriteRepository.Update(existing);
                        // The save runs once per item, so a response of N items means N separate
                        // commits.
                        await _unitOfWork.SaveAsync();
                    }
                    else
                    {
                        var newCurrencyType = new Domain.Entities.CurrencyType
                        {
                            DordaViaId = item.Id,
                            Name = item.Name,
                            Code = item.Code
                        };
                        await _currencyTypeWriteRepository.AddAsync(newCurrencyType);
                        await _unitOfWork.SaveAsync();
                        // Recording the new row makes a repeated id later in the same response
                        // update this row instead of adding a second one. For example, if Id 7
                        // appears twice, the first occurrence adds the row and the second renames
                        // it. An item with Id 0 is always added the first time, because stored
                        // zero ids were left out of the map.
                        currencyTypeMap[item.Id] = newCurrencyType;
                    }
                }

                // The count is the size of the response, not the number of rows that changed.
                _logger.LogInformation("Para birimi turleri senkronizasyonu tamamlandi. Toplam: {Count}", response.Data.Count);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Para birimi turleri senkronizasyonunda hata olustu");
            }
        }

        /// <summary>
        /// Null covers both "not found" and "query threw"; only the latter is logged.
        /// </summary>
        public async Task<CurrencyType?> GetById(int id, CancellationToken cancellationToken = default)
        {
            try
            {
                return await _currencyTypeReadRepository.GetSingleAsync(x => x.Id == id);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Id degeri ile para birimi turunu bulamadi.");
                return null;
            }
        }

        /// <summary>
        /// Matched on the external id. Like GetById, it turns any exception into a logged null.
        /// </summary>
        public async Task<CurrencyType?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default)
        {
            try
            {
                return await _currencyTypeReadRepository.GetSingleAsync(x => x.DordaViaId == dordaViaId);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "DordaVia degeri ile para birimi turunu bulamadi.");
                return null;
            }
        }
    }
}
