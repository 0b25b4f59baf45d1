/*
 * Write repository for orders; declares nothing beyond IWriteRepository.
 */
namespace MeldeRo.Application.Repositories.Order;

public interface IOrderWriteRepository : IWriteRepository<Domain.Entities.Order>
{
}
