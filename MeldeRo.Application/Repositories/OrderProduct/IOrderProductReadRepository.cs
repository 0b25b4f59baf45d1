/*
 * Read repository for order products; declares nothing beyond IReadRepository.
 */
namespace MeldeRo.Application.Repositories.OrderProduct;

public interface IOrderProductReadRepository : IReadRepository<Domain.Entities.OrderProduct>
{
}
