using MeldeRo.Application.Repositories.OrderStatus;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.OrderStatus
{
    /// <summary>
    /// Read repository for <see cref="Domain.Entities.OrderStatus"/> entities.
    /// Concrete class satisfying <see cref="IOrderStatusReadRepository"/>.
    /// Inherits all standard EF read operations from <see cref="ReadRepository{T}"/>.
    /// </summary>
    public class OrderStatusReadRepository : ReadRepository<Domain.Entities.OrderStatus>, IOrderStatusReadRepository
    {
        /// <summary>
        /// Tracking is on by default; pass false for read-only lookups.
        /// </summary>
        public OrderStatusReadRepository(MeldeRoDbContext context) : base(context) { }
    }
}
