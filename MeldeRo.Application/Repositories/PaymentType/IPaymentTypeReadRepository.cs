/*
 * Read repository for payment types; declares nothing beyond IReadRepository.
 */
namespace MeldeRo.Application.Repositories.PaymentType;

public interface IPaymentTypeReadRepository : IReadRepository<Domain.Entities.PaymentType>
{
}
