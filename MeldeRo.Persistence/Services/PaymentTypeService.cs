/*
 * Mirrors the local PaymentType table from the DordaVia client's payment type list, and fetches
 * single rows by local Id or by DordaViaId. ImportAsync loads all stored rows once and maps the
 * rows by DordaViaId. It then goes through the response item by item, renaming matched rows or
 * adding new ones, and commits each change on its own through the unit of work. The two lookup
 * methods read through the read repository. Every method catches its own exceptions, logs them,
 * and returns nothing or null instead of throwing.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Abstractions.Vendor.DordaVia;
using MeldeRo.Application.DTOs.PaymentType.ListPaymentType.Response;
using MeldeRo.Application.Repositories;
using MeldeRo.Application.Repositories.PaymentType;
using MeldeRo.Domain.Entities;

namespace MeldeRo.Persistence.Services;

/// <summary>
/// Syncs payment types from the DordaVia client into local storage and looks them up by local or
/// DordaVia id.
/// </summary>
public class PaymentTypeService : IPaymentTypeService
{
    private readonly ILogger<PaymentTypeService> _logger;
    private readonly IDordaViaClient _dordaViaClient;
    private readonly IPaymentTypeReadRepository _paymentTypeReadRepository;
    private readonly IPaymentTypeWriteRepository _paymentTypeWriteRepository;
    private readonly IUnitOfWork _unitOfWork;

    public PaymentTypeService(
        ILogger<PaymentTypeService> logger, IDordaViaClient dordaViaClient, IPaymentTypeReadRepository paymentTypeReadRepository,IPaymentTypeWriteRepository paymentTypeWriteRepository,IUnitOfWork unitOfWork)
    {
        _logger = logger;
        _dordaViaClient = dordaViaClient;
        _paymentTypeReadRepository = paymentTypeReadRepository;
        _paymentTypeWriteRepository = paymentTypeWriteRepository;
        _unitOfWork = unitOfWork;
    }

    public async Task ImportAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            _logger.LogInformation("Odeme turleri senkronizasyonu baslatildi");

            var response = await _dordaViaClient.ListPaymentTypeAsync(cancellationToken);

            // An unsuccessful response or missing Data stops the run with a warning and leaves the
            // table as it was. No path in this method removes rows that the client no longer
            // returns.
            if (!response.Success || response.Data == null)
            {
                _logger.LogWarning("Odeme turleri alinamadi veya bos dondu");
                return;
            }

            var existingPaymentTypes = await _paymentTypeReadRepository.GetAll(false).ToListAsync(cancellationToken);

            // Rows with DordaViaId 0 are excluded, so an incoming Id 0 is inserted on each run.
            // Duplicate nonzero DordaViaIds already stored make ToDictionary throw, which stops
            // the import before any write.
            var paymentTypeMap = existingPaymentTypes.Where(x => x.DordaViaId != 0).ToDictionary(x => x.DordaViaId, x => x);

            foreach (var paymentTypeResponse in response.Data)
            {
                // Matching is by the DordaVia id alone. Only Name is copied onto the existing row.
                if (paymentTypeMap.TryGetValue(paymentTypeResponse.Id, out var existingPaymentType))
                {
                    existingPaymentType.Name = paymentTypeResponse.Name;
                    
                    _paymentTypeWriteRepository.Update(existingPaymentType);
                    // Each item is committed separately, so an exception on a later item leaves
                    // the earlier ones saved. Because the catch below swallows it, callers get a
                    // normal completion either way.
                    await _unitOfWork.SaveAsync();
                }
                else
                {
                    var newPaymentType = new Domain.Entities.PaymentType
                    {
                        DordaViaId = paymentTypeResponse.Id,
                        Name = paymentTypeResponse.Name
                    };

                    await _paymentTypeWriteRepository.AddAsync(newPaymentType);
                    await _unitOfWork.SaveAsync();
                    
                    // Adding the inserted row to the map makes a repeated Id later in the same
                    // response, 0 included, match and update it rather than create a duplicate.
                    paymentTypeMap[paymentTypeResponse.Id] = newPaymentType;
                }
            }

            // The logged total counts response items, not inserts or updates.
            _logger.LogInformation("Odeme turleri senkronizasyonu tamamlandi. Toplam: {Count}", response.Data.Count);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Odeme turleri senkronizasyonunda hata olustu");
        }
    }

    public async Task<Domain.Entities.PaymentType> GetById(int id,CancellationToken cancellationToken = default)
    {
        try
        {
            // Exceptions from the lookup are logged and reported as null, so a null result must be
            // handled by the caller.
            return await _paymentTypeReadRepository.GetSingleAsync(i=>i.Id == id);
        }
        catch (Exception e)
        {
            _logger.LogError(e,"Id degeri ile odeme turunu bulamadi.");
            return null;
        }
    }

    public async Task<Domain.Entities.PaymentType> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default)
    {
        try
        {
            // Follows GetById: any exception is logged and yields null.
            return await _paymentTypeReadRepository.GetSingleAsync(i=>i.DordaViaId == dordaViaId);
        }
        catch (Exception e)
        {
            _logger.LogError(e,"DordaVia degeri ile odeme turunu bulamadi.");
            return null;
        }
    }
}
