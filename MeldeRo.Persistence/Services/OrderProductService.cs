using Microsoft.Extensions.Logging;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Repositories.OrderProduct;
using MeldeRo.Domain.Entities;

namespace MeldeRo.Persistence.Services
{
    /// <summary>
    /// Finds order lines either by the local Id or by DordaViaId, the id the outside system uses for
    /// the same line.
    /// </summary>
    public class OrderProductService(ILogger<OrderProductService> logger, IOrderProductReadRepository orderProductReadRepository) : IOrderProductService
    {
        private readonly ILogger<OrderProductService> _logger = logger;
        private readonly IOrderProductReadRepository _orderProductReadRepository = orderProductReadRepository;

        public async Task<OrderProduct> GetById(int id, CancellationToken cancellationToken = default)
        {
            try
            {
                // Any exception here is logged and swallowed, so callers get null instead of an
                // error and must check for it.
                return await _orderProductReadRepository.GetSingleAsync(x => x.Id == id);
            }
            catch (Exception ex)
            {
                _logger.LogError(exception: ex, message: "Id degeri ile siparis urunu bulunamadi." );
                return null;
            }
        }

        public async Task<OrderProduct> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default)
        {
            try
            {
                // Matches on DordaViaId, not Id; both are ints, so passing the wrong one still
                // compiles and silently looks up a different row.
                return await _orderProductReadRepository.GetSingleAsync(x => x.DordaViaId == dordaViaId);
            }
            catch (Exception ex)
            {
                _logger.LogError(exception: ex, message: "DordaVia degeri ile siparis urunu bulunamadi." );
                return null;
            }
        }
    }
}
