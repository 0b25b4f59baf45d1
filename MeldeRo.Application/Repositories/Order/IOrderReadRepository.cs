/*
 * Read repository for orders; declares nothing beyond IReadRepository.
 */
namespace MeldeRo.Application.Repositories.Order;

public interface IOrderReadRepository : IReadRepository<Domain.Entities.Order>
{
}
