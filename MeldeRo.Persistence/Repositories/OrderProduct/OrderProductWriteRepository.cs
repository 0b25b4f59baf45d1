using MeldeRo.Application.Repositories.OrderProduct;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.OrderProduct
{
    /// <summary>
    /// Write repository for <see cref="Domain.Entities.OrderProduct"/> entities.
    /// Returns void for Update() to match application repository interface contracts.
    /// </summary>
    public class OrderProductWriteRepository : WriteRepository<Domain.Entities.OrderProduct>, IOrderProductWriteRepository
    {
        /// <summary>
        /// Marks changes only; the unit of work's SaveAsync writes them.
        /// </summary>
        public OrderProductWriteRepository(MeldeRoDbContext context) : base(context) { }
    }
}
