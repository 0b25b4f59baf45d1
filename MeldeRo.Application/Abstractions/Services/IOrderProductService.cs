/*
 * Lookups of an order line by local or DordaVia id; the result is not declared nullable, so a miss
 * is left to the implementation.
 */
using MeldeRo.Domain.Entities;

namespace MeldeRo.Application.Abstractions.Services;

public interface IOrderProductService
{
    Task<OrderProduct> GetById(int id, CancellationToken cancellationToken = default);
    Task<OrderProduct> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default);
}
