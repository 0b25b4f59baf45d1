/*
 * Read repository for order statuses; declares nothing beyond IReadRepository.
 */
namespace MeldeRo.Application.Repositories.OrderStatus;

public interface IOrderStatusReadRepository : IReadRepository<Domain.Entities.OrderStatus>
{
}
