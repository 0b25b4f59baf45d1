using MeldeRo.Application.Repositories.Customer;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.Customer
{
    /// <summary>
    /// Read repository for <see cref="Domain.Entities.Customer"/> entities.
    /// </summary>
    public class CustomerReadRepository : ReadRepository<Domain.Entities.Customer>, ICustomerReadRepository
    {
        public CustomerReadRepository(MeldeRoDbContext context) : base(context) { }
    }
}
