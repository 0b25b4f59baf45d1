/*
 * Write repository for customers; declares nothing beyond IWriteRepository.
 */
namespace MeldeRo.Application.Repositories.Customer;

public interface ICustomerWriteRepository : IWriteRepository<Domain.Entities.Customer>
{
}
