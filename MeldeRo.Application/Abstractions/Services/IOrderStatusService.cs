/*
 * Contract for importing order statuses and looking one up by local or DordaVia id; results are
 * declared non-nullable.
 */
using MeldeRo.Domain.Entities;

namespace MeldeRo.Application.Abstractions.Services;

public interface IOrderStatusService
{
    Task ImportAsync(CancellationToken cancellationToken = default);
    Task<Domain.Entities.OrderStatus> GetById(int id, CancellationToken cancellationToken = default);
    Task<Domain.Entities.OrderStatus> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default);
}
