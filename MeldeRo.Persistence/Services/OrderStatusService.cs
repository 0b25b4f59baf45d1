/*
 * Copies the order status list returned by the DordaVia client into local OrderStatus rows, and
 * reads single rows back by local Id or by DordaViaId. ImportAsync reads every stored row once and
 * keys the rows by DordaViaId. It then walks the response, updates Name on matches, inserts the
 * rest, and saves through the unit of work after each item. Both lookups go through the read
 * repository. No method lets an exception escape: failures are logged, and the caller sees either
 * no effect or a null.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Abstractions.Vendor.DordaVia;
using MeldeRo.Application.DTOs.OrderStatus.ListOrderStatus.Response;
using MeldeRo.Application.Repositories;
using MeldeRo.Application.Repositories.OrderStatus;
using MeldeRo.Domain.Entities;

namespace MeldeRo.Persistence.Services;

/// <summary>
/// Syncs order statuses from the DordaVia client into local storage and looks them up by local or
/// DordaVia id.
/// </summary>
public class OrderStatusService : IOrderStatusService
{
    private readonly ILogger<OrderStatusService> _logger;
    private readonly IDordaViaClient _dordaViaClient;
    private readonly IOrderStatusReadRepository _orderStatusReadRepository;
    private readonly IOrderStatusWriteRepository _orderStatusWriteRepository;
    private readonly IUnitOfWork _unitOfWork;

    public OrderStatusService(
        ILogger<OrderStatusService> logger, IDordaViaClient dordaViaClient, IOrderStatusReadRepository orderStatusReadRepository, IOrderStatusWriteRepository orderStatusWriteRepository,IUnitOfWork unitOfWork)
    {
        _logger = logger;
        _dordaViaClient = dordaViaClient;
        _orderStatusReadRepository = orderStatusReadRepository;
        _orderStatusWriteRepository = orderStatusWriteRepository;
        _unitOfWork = unitOfWork;
    }

    public async Task ImportAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            _logger.LogInformation("Siparis durumlari senkronizasyonu baslatildi");

            var response = await _dordaViaClient.ListOrderStatusAsync(cancellationToken);

            // A failed call or a null Data list ends the import with only a warning. Stored rows
            // that are missing from the response are never deleted, here or further down.
            if (!response.Success || response.Data == null)
            {
                _logger.LogWarning("Siparis durumlari alinamadi veya bos dondu");
                return;
            }

            var existingOrderStatuses = await _orderStatusReadRepository.GetAll(false).ToListAsync(cancellationToken);

            // Rows with DordaViaId 0 are left out, so a response item with Id 0 never matches and
            // is inserted again on every run. Two stored rows sharing a nonzero DordaViaId make
            // ToDictionary throw, which ends the import before any write.
            var orderStatusMap = existingOrderStatuses.Where(x => x.DordaViaId != 0).ToDictionary(x => x.DordaViaId, x => x);

            foreach (var orderStatusResponse in response.Data)
            {
                // Matching is by the DordaVia id only. Only Name is overwritten.
                if (orderStatusMap.TryGetValue(orderStatusResponse.Id, out var existingOrderStatus))
                {
                    existingOrderStatus.Name = orderStatusResponse.Name;
                    
                    _orderStatusWriteRepository.Update(existingOrderStatus);
                    // Saving after each item keeps the items already handled if a later one fails.
                    // The catch below only logs, so the caller cannot tell a partial import from a
                    // complete one.
                    await _unitOfWork.SaveAsync();
                }
                else
                {
                    var newOrderStatus = new Domain.Entities.OrderStatus
                    {
                        DordaViaId = orderStatusResponse.Id,
                        Name = orderStatusResponse.Name
                    };

                    await _orderStatusWriteRepository.AddAsync(newOrderStatus);
                    await _unitOfWork.SaveAsync();
                    
                    // Recording the new row lets a later item with the same Id in this response,
                    // Id 0 included, update that row instead of inserting a second one.
                    orderStatusMap[orderStatusResponse.Id] = newOrderStatus;
                }
            }

            // Count is the number of items received, not the number of rows added or changed.
            _logger.LogInformation("Siparis durumlari senkronizasyonu tamamlandi. Toplam: {Count}", response.Data.Count);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Siparis durumlari senkronizasyonunda hata olustu");
        }
    }

    public async Task<Domain.Entities.OrderStatus> GetById(int id, CancellationToken cancellationToken = default)
    {
        try
        {
            // Any exception from the lookup is logged and turned into a null result, so callers
            // have to check for null.
            return await _orderStatusReadRepository.GetSingleAsync(i => i.Id == id);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Id degeri ile siparis durumunu bulamadi.");
            return null;
        }
    }

    public async Task<Domain.Entities.OrderStatus> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default)
    {
        try
        {
            // Same contract as GetById: an exception becomes a logged error and a null return.
            return await _orderStatusReadRepository.GetSingleAsync(i => i.DordaViaId == dordaViaId);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "DordaVia degeri ile siparis durumunu bulamadi.");
            return null;
        }
    }
}
