/*
 * Write repository for order statuses; declares nothing beyond IWriteRepository.
 */
namespace MeldeRo.Application.Repositories.OrderStatus;

public interface IOrderStatusWriteRepository : IWriteRepository<Domain.Entities.OrderStatus>
{
}
