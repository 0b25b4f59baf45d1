/*
 * Write repository for payment types; declares nothing beyond IWriteRepository.
 */
namespace MeldeRo.Application.Repositories.PaymentType;

public interface IPaymentTypeWriteRepository : IWriteRepository<Domain.Entities.PaymentType>
{
}
