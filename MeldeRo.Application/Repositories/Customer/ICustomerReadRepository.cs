/*
 * Read repository for customers; declares nothing beyond IReadRepository.
 */
namespace MeldeRo.Application.Repositories.Customer;

public interface ICustomerReadRepository : IReadRepository<Domain.Entities.Customer>
{
}
