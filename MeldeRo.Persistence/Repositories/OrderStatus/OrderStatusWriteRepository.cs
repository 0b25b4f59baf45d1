using MeldeRo.Application.Repositories.OrderStatus;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.OrderStatus
{
    /// <summary>
    /// Write repository for <see cref="Domain.Entities.OrderStatus"/> entities.
    /// Returns void for Update() to match application repository interface contracts.
    /// </summary>
    public class OrderStatusWriteRepository : WriteRepository<Domain.Entities.OrderStatus>, IOrderStatusWriteRepository
    {
        /// <summary>
        /// Marks changes only; the unit of work's SaveAsync writes them.
        /// </summary>
        public OrderStatusWriteRepository(MeldeRoDbContext context) : base(context) { }
    }
}
