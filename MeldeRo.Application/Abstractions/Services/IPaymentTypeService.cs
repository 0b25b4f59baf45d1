/*
 * Contract for importing payment types and looking one up by local or DordaVia id; results are
 * declared non-nullable.
 */
using MeldeRo.Domain.Entities;

namespace MeldeRo.Application.Abstractions.Services;

public interface IPaymentTypeService
{
    Task ImportAsync(CancellationToken cancellationToken = default);
    Task<Domain.Entities.PaymentType> GetById(int id,CancellationToken cancellationToken = default);
    Task<Domain.Entities.PaymentType> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default);
}
