using MeldeRo.Application.Repositories.Order;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.Order
{
    /// <summary>
    /// Write repository for <see cref="Domain.Entities.Order"/> entities.
    /// Returns void for Update() to match application repository interface contracts.
    /// </summary>
    public class OrderWriteRepository : WriteRepository<Domain.Entities.Order>, IOrderWriteRepository
    {
        /// <summary>
        /// Update also marks reachable related entities as Modified.
        /// </summary>
        public OrderWriteRepository(MeldeRoDbContext context) : base(context) { }
    }
}
