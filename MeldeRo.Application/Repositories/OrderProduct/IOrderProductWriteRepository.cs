/*
 * Write repository for order products; declares nothing beyond IWriteRepository.
 */
namespace MeldeRo.Application.Repositories.OrderProduct;

public interface IOrderProductWriteRepository : IWriteRepository<Domain.Entities.OrderProduct>
{
}
