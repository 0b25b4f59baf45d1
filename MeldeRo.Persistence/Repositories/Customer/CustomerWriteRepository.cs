using MeldeRo.Application.Repositories.Customer;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.Customer
{
    /// <summary>
    /// Write repository for <see cref="Domain.Entities.Customer"/> entities.
    /// </summary>
    public class CustomerWriteRepository : WriteRepository<Domain.Entities.Customer>, ICustomerWriteRepository
    {
        public CustomerWriteRepository(MeldeRoDbContext context) : base(context) { }
    }
}
