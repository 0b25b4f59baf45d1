/*
 * Keeps local cargo fee types in step with the list returned by the DordaVia client, and looks
 * single records up by local or external id. ImportAsync fetches the remote list and indexes
 * stored rows by DordaViaId. For each remote item it then either renames the matching row or
 * inserts a new one, saving through the unit of work after each item. Stored rows missing from the
 * remote list are neither removed nor changed. The two lookups query the read repository directly
 * and share nothing with the import but the injected dependencies.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Abstractions.Vendor.DordaVia;
using MeldeRo.Application.Repositories;
using MeldeRo.Application.Repositories.CargoFeeType;
using MeldeRo.Domain.Entities;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MeldeRo.Persistence.Services
{
    /// <summary>
    /// Syncs shipping fee types from the DordaVia client into local storage and reads them back;
    /// every method logs its errors instead of throwing.
    /// </summary>
    public class CargoFeeTypeService : ICargoFeeTypeService
    {
        readonly ILogger<CargoFeeTypeService> _logger;
        readonly IDordaViaClient _dordaViaClient;
        readonly ICargoFeeTypeReadRepository _cargoFeeTypeReadRepository;
        readonly ICargoFeeTypeWriteRepository _cargoFeeTypeWriteRepository;
        readonly IUnitOfWork _unitOfWork;

        public CargoFeeTypeService(ILogger<CargoFeeTypeService> logger, IDordaViaClient dordaViaClient, ICargoFeeTypeReadRepository cargoFeeTypeReadRepository, ICargoFeeTypeWriteRepository cargoFeeTypeWriteRepository, IUnitOfWork unitOfWork)
        {
            _logger = logger;
            _dordaViaClient = dordaViaClient;
            _cargoFeeTypeReadRepository = cargoFeeTypeReadRepository;
            _cargoFeeTypeWriteRepository = cargoFeeTypeWriteRepository;
            _unitOfWork = unitOfWork;
        }

        public async Task ImportAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                _logger.LogInformation("Kargo ucreti turleri senkronizasyonu baslatildi");

                var response = await _dordaViaClient.ListCargoFeeTypeAsync(cancellationToken);

                // A failed response, or one without data, ends the import before any stored row is
                // read or written.
                if (!response.Success || response.Data is null)
                {
                    _logger.LogWarning("Kargo ucreti turleri alinamadi veya bos dondu");
                    return;
                }

                var existingData = await _cargoFeeTypeReadRepository.GetAll(false).ToListAsync(cancellationToken);

                // Rows with the default DordaViaId are left out, so they are never matched or
                // updated. Two stored rows sharing an DordaViaId make ToDictionary throw, which
                // aborts the whole import through the catch below.
                var cargoFeeTypeMap = existingData.Where(x => x.DordaViaId != default).ToDictionary(x => x.DordaViaId, x => x);

                foreach (var item in response.Data)
                {
                    // The remote item's Id is matched against the stored DordaViaId; the local Id
                    // plays no part in the import.
                    if (cargoFeeTypeMap.TryGetValue(item.Id, out var cargoFeeType))
                    {
                        cargoFeeType.Name = item.Name;
                        _cargoFeeTypeWriteRepository.Update(cargoFeeType);
                        // Each item is saved on its own, so an exception on a later item does not
                        // undo earlier saves here.
                        await _unitOfWork.SaveAsync();
                    }
                    else
                    {
                        var newCargoFeeType = new Domain.Entities.CargoFeeType
                        {
                            DordaViaId = item.Id,
                            Name = item.Name,
                        };
                        await _cargoFeeTypeWriteRepository.AddAsync(newCargoFeeType);
                        await _unitOfWork.SaveAsync();
                        // Recording the new entity lets a repeated Id later in the same response
                        // update this row instead of inserting a second one. For example, items
                        // with Ids [7, 7] give one insert followed by one update.
                        cargoFeeTypeMap[item.Id] = newCargoFeeType;
                    }
                }

                // Count is the number of items received, not the number of rows inserted or
                // changed.
                _logger.LogInformation("Kargo ucreti turleri senkronizasyonu tamamlandi. Toplam: {Count}", response.Data.Count);
            }
            catch (Exception ex)
            {
                // Cancellation also ends up here, because OperationCanceledException derives from
                // Exception. It is logged as an error and not passed to the caller.
                _logger.LogError(ex, "Kargo ucreti turleri senkronizasyonunda hata olustu");
            }
        }

        public async Task<Domain.Entities.CargoFeeType?> GetById(int id, CancellationToken cancellationToken = default)
        {
            try
            {
                // The cancellation token is not passed on. Any exception becomes a logged null, so
                // callers get no exception to inspect.
                return await _cargoFeeTypeReadRepository.GetSingleAsync(x => x.Id == id);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Id degeri ile kargo ucreti turunu bulamadi.");
                return null;
            }
        }

        public async Task<Domain.Entities.CargoFeeType?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default)
        {
            try
            {
                // Same pattern as GetById, but matched on the external id that ImportAsync stores.
                return await _cargoFeeTypeReadRepository.GetSingleAsync(x => x.DordaViaId == dordaViaId);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "DordaVia degeri ile kargo ucreti turunu bulamadi.");
                return null;
            }
        }
    }
}
